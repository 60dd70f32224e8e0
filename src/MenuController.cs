/*
 * Drives the start menu. It initializes ads and Play Games sign-in, lets the player pick a country
 * whose ID becomes the leaderboard for the next match, and loads the match scene in normal or
 * tutorial mode by writing gameMode to PlayerPrefs. The selection is static, so it outlives scene
 * loads: coming back from a match restores the chosen country and its disabled button.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using System.Collections;
using AppodealAds.Unity.Api;
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Static, so the match scene can read them and they survive the trip back here. -1 and the
    /// empty string mean no country has been picked yet.
    /// </summary>
    public static string curCountryID = string.Empty;
    public static int curCountryIndex = -1;
    public Sprite loadingState;
    
    public Button loginButton;
    public Button countryStatsButton;
    public Button playButton;
    public Sprite loginImage;
    public Sprite gpsImage;

    public GameObject gpsPanel;
    public GameObject chooseCountryPanel;
    public GameObject loginMsg;

    public Button[] contryButtons;

    private bool mWaitingForAuth;
    /// <summary>
    /// PickCountry and Start index this array and contryButtons with the same number, so their
    /// positions correspond. Every entry is also a key of ActiveGameController's countries map.
    /// </summary>
    string[] countries = {"CgkI14qiw-EOEAIQAQ", "CgkI14qiw-EOEAIQAg", "CgkI14qiw-EOEAIQAw", "CgkI14qiw-EOEAIQBA", "CgkI14qiw-EOEAIQBQ", "CgkI14qiw-EOEAIQBg", "CgkI14qiw-EOEAIQBw", "CgkI14qiw-EOEAIQCA", "CgkI14qiw-EOEAIQCQ", "CgkI14qiw-EOEAIQCg", "CgkI14qiw-EOEAIQCw", "CgkI14qiw-EOEAIQDA", "CgkI14qiw-EOEAIQDQ", "CgkI14qiw-EOEAIQDg", "CgkI14qiw-EOEAIQDw"};
    
    void Start()
    {
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableNetwork("adcolony");
        Appodeal.initialize(appKey, 133);
        Appodeal.show(8);
        // Shows a cached home-screen interstitial if there is one; otherwise caches one so a later
        // visit can show it.
        if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen)) ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
        else ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Debug.Log("index = " + curCountryIndex);
        // Restores a country picked before the last match: the country panel shows, and that
        // country's button stays disabled as PickCountry left it.
        if(curCountryIndex != -1) {
            chooseCountryPanel.SetActive(true);
            gpsPanel.SetActive(false);
            contryButtons[curCountryIndex].interactable = false;
        }
        if (Social.localUser.authenticated) {
            loginButton.image.overrideSprite = gpsImage;
            Debug.Log("Logged in");
        }
        countryStatsButton.gameObject.SetActive(curCountryIndex != -1);
        playButton.gameObject.SetActive(curCountryIndex != -1);
        loginMsg.SetActive(false);
        Everyplay.ReadyForRecording += OnReadyForRecording;
        // Sign-in is attempted on every visit to the menu, and its callback sets the login
        // button's image.
        Authenticate();
    }

    public void OnReadyForRecording(bool enabled) {
        Debug.Log("recording is supported = " + enabled);
        if (enabled) {
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        androidBackButton();
    }

    public void goToActoveGame()
    {
        // gameMode 1 is a normal match; ActiveGameController.Awake treats only 2 as tutorial.
        PlayerPrefs.SetInt("gameMode", 1);
        GameObject.Find("ButtonPlay").GetComponent<Image>().sprite = loadingState;
        UnityEngine.SceneManagement.SceneManager.LoadScene ("ActiveGame");
    }

    public void goToTutorialGame()
    {
        PlayerPrefs.SetInt("gameMode", 2);
        GameObject.Find("ButtonHTP").GetComponent<Image>().sprite = loadingState;
        UnityEngine.SceneManagement.SceneManager.LoadScene ("ActiveGame");
    }
    
    private void androidBackButton()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Debug.Log("escape");
            // Escape on the leaderboards panel goes back to country selection; anywhere else it
            // quits.
            if (gpsPanel.activeSelf) {
                Debug.Log("gpsPanel.activeSelf");
                chooseCountryPanel.SetActive(true);
                gpsPanel.SetActive(false);
            } else {
                Debug.Log("gpsPanel is not activeSelf");
                Application.Quit();
            }
        }
    }

    public void ShowAllLeaderboards()
    {

        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("not authenticated");
        }
    }

    public void ShowCurLeaderboard()
    {
        Debug.Log("cur leaderboard " + curCountryIndex + ", " + curCountryID);
        if (curCountryIndex != -1) {
            ShowLeaderboard(curCountryID);
        }
    }
    public void ShowLeaderboard(string id)
    {

        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(id);
        }
        else
        {
            // Restarting HideLoginMsg, rather than starting a second one, keeps the message up for
            // 3 seconds from the last tap.
            loginMsg.SetActive(true);
            Debug.Log("ShowLeaderboard not authenticated");
            StopCoroutine("HideLoginMsg");
            StartCoroutine("HideLoginMsg");
        }
    }

    IEnumerator HideLoginMsg()
    {
        yield return new WaitForSeconds(3);
        loginMsg.SetActive(false);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void OnLogOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    public void PickCountry(int index)
    {
        // Stores the pick in both statics and disables only the chosen button, so each other
        // country stays selectable.
        curCountryIndex = index;
        curCountryID = countries[index];
        for (int i = 0; i < contryButtons.Length; i++) {
            contryButtons[i].interactable = i != index;
        }
        playButton.gameObject.SetActive(true);
        countryStatsButton.gameObject.SetActive(true);
    }

    private void SignOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    public void OnGPSButtonPressed()
    {
        // Ignored while a sign-in is pending. When signed out it starts one; when signed in it
        // opens the leaderboards panel.
        if (mWaitingForAuth)
        {
            return;
        }
        if (!Social.localUser.authenticated)
        {
            Authenticate();
        }
        else
        {
            chooseCountryPanel.SetActive(false);
            gpsPanel.SetActive(true);
        }
    }

    public void Authenticate()
    {
        // Set before the call and cleared in the callback, so OnGPSButtonPressed cannot start a
        // second sign-in meanwhile.
        mWaitingForAuth = true;
        Social.localUser.Authenticate((bool success) =>
        {
            mWaitingForAuth = false;
            if (success)
            {
                 loginButton.image.overrideSprite = gpsImage;
                Debug.Log("Login Sucess");
            }
            else
            {
                 loginButton.image.overrideSprite = loginImage;
                Debug.Log("Login failed");
            }
        });
    }
}
