/*
 * Runs one match scene. It reads the game mode from PlayerPrefs, then a coroutine fires pucks
 * through PuckGunController at random intervals while addCatchVal and addGoalVal count saves and
 * goals. When either count reaches maxScore, gameOver stops the gun, sends an analytics event,
 * adds a win's margin to the leaderboard total loaded at Start, checks achievements and fades in
 * the game-over panel. In tutorial mode the gun fires scripted shots, and firstPuckComing,
 * secondPuckComing and endOfTutPart slow time, toggle hint images and finally return to the start
 * menu. Everyplay records the closing points for sharing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AppodealAds.Unity.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GameAnalyticsSDK;
using System.Collections.Generic;
public class ActiveGameController : MonoBehaviour
{
    const string EVENT_CATEGORY = "Country:";
    const string KEY_GAMES_PLAYED = "games_played";
    const string KEY_GAMES_WON = "games_won";
    const string META_SCORE = "score";
    const string META_COUNTRY = "country";

    /// <summary>
    /// Match length: the game ends as soon as either saves or goals reach this, so with 3 the
    /// longest possible match is 3:2 or 2:3.
    /// </summary>
    public int maxScore = 3;
    /// <summary>
    /// Running leaderboard total for the current country. LoadScores replaces it with the stored
    /// value, and gameOver adds each win's margin before reporting it.
    /// </summary>
    private long curScore = 0;
    const string WIN_TEXT = "You win!";
    const string LOSE_TEXT = "You lose!";
    /// <summary>
    /// Tutorial flags. isFirstPuck makes the next gun shot tutorShoot1. isFirstStepOfTut lets
    /// endOfTutPart tell its first call from its second.
    /// </summary>
    private bool isFirstPuck = false;
    private bool isFirstStepOfTut = false;

    public float startWait;
    public float minTimeWait;
    public float maxTimeWait;
    public Text scoreTitle;
    
    private int countOfCatches = 0;
    private int countOfGoals = 0;

    private GameObject padTPanel;
    private GameObject catchTPanel;
    private GameObject blockTPanel;

    public bool isTutorialMode = false;

    /// <summary>
    /// Indexed directly: 0 and 1 are the random save sounds, 3 is the goal sound and 4 is the extra
    /// save sound, so the array needs at least five entries.
    /// </summary>
    public AudioSource[] sounds;

    [Header("Game Over")]
    public GameObject gameOverPanel;
    private GameObject puckGun;

    public Text gameOverText;
    public Text savesText;
    public Text goalsText;
    public Text scoreText;

    public Image gameOverIcon;

    public Button restartButton;
    public Button changeCountryButton;
    public Button shareButton;

    private Animation saveEffect;
    private Animation goalEffect;

    [Header("Rate Game")]
    public GameObject rateGamePanel;

    public Button yesRateButton;
    public Button noRateButton;
    public Button laterRateButton;

    /// <summary>
    /// Counts games finished since this component was created. restartGame leaves it alone, and
    /// checkAchievements compares it with 10.
    /// </summary>
    private int gamesPlayedForOneCountryInARow;

    /// <summary>
    /// Maps each ID used as MenuController.curCountryID, which is also the leaderboard ID, to the
    /// country name sent to analytics and share metadata. The indexer throws if the current ID is
    /// not a key.
    /// </summary>
    private Dictionary<string, string> countries = new Dictionary<string, string>
    {
        {"CgkI14qiw-EOEAIQBg", "Belarus"},
        {"CgkI14qiw-EOEAIQBA", "Canada"},
        {"CgkI14qiw-EOEAIQBQ", "Czech Republic"},
        {"CgkI14qiw-EOEAIQAw", "Finland"},
        {"CgkI14qiw-EOEAIQCA", "Germany"},
        {"CgkI14qiw-EOEAIQCg", "Kazakhstan"},
        {"CgkI14qiw-EOEAIQDA", "Latvia"},
        {"CgkI14qiw-EOEAIQCw", "Poland"},
        {"CgkI14qiw-EOEAIQAg", "Russia"},
        {"CgkI14qiw-EOEAIQBw", "Slovakia"},
        {"CgkI14qiw-EOEAIQDQ", "Sweden"},
        {"CgkI14qiw-EOEAIQDg", "Switzerland"},
        {"CgkI14qiw-EOEAIQCQ", "Ukraine"},
        {"CgkI14qiw-EOEAIQAQ", "USA"},
        {"CgkI14qiw-EOEAIQDw", "World"}
    };

    /// <summary>
    /// Runs before Start, so the mode is known and both end-of-game panels are hidden before Start
    /// uses them. gameMode 2 is what goToTutorialGame stores; any other value plays a normal match.
    /// </summary>
    void Awake() {
        Debug.Log("game mode: " + PlayerPrefs.GetInt("gameMode"));
        isTutorialMode = PlayerPrefs.GetInt("gameMode") == 2;
        Debug.Log("isTutorialGameMode=" + isTutorialMode);
        gameOverPanel.SetActive(false);
        rateGamePanel.SetActive(false);
    }
    void Start()
    {
        Input.multiTouchEnabled = true;
        this.puckGun = GameObject.Find("puckGun");
        // Must run before prepToTut or hideTutUI, which use the panels it looks up by name.
        findTUI();
        if (isTutorialMode) {
            isFirstPuck = true;
            isFirstStepOfTut = true;
            prepToTut();
        } else {
            hideTutUI();
        }
        saveEffect = GameObject.Find("saveEffect").GetComponent<Animation>();
        goalEffect = GameObject.Find("goalEffect").GetComponent<Animation>();
        Appodeal.show(8);
        LoadScores();
        StartCoroutine("ActivatePuckGun");
        // WaitForSeconds counts scaled time, so at 0.5 each one-second wait in ActivatePuckGun
        // takes two real seconds.
        Time.timeScale = 0.5f;
    }


    /// <summary>
    /// Resets curScore, then, if signed in, asks Play Games for one player-centered all-time entry
    /// of the current country's leaderboard. The callback replaces curScore with the stored value
    /// when it arrives, so a signed-out player starts from 0.
    /// </summary>
    void LoadScores()
    {
        curScore = 0;
        if (!Social.localUser.authenticated)
        {
            return;
        }
        
        PlayGamesPlatform.Instance.LoadScores(MenuController.curCountryID,
            LeaderboardStart.PlayerCentered,
            1,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.AllTime,
            (LeaderboardScoreData data) => {
                Debug.Log(data.Valid);
                Debug.Log(data.Id);
                Debug.Log("date: " + data.PlayerScore.date + ", formatted val: " + data.PlayerScore.formattedValue + ", leaderboard id: " + data.PlayerScore.leaderboardID + ", rank: " + data.PlayerScore.rank + ", user id: " + data.PlayerScore.userID + ", value: " + data.PlayerScore.value);
                Debug.Log(data.PlayerScore.userID);
                Debug.Log(data.PlayerScore.formattedValue);
                curScore = data.PlayerScore.value;
            });
    }

    public bool getTutorModeStatus() {
        return isTutorialMode;
    }

    /// <summary>
    /// Hides only the hint child images. The panels stay visible until firstPuckComing or
    /// secondPuckComing reveals a hint.
    /// </summary>
    public void prepToTut() {
        padTPanel.transform.GetChild(0).GetComponent<Image>().enabled = false;
        catchTPanel.transform.GetChild(0).GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Slows the game to 0.015 of normal speed so the player can read the catcher hint before the
    /// puck arrives. endOfTutPart restores 0.5.
    /// </summary>
    public void firstPuckComing() {
        Time.timeScale = 0.015f;
        catchTPanel.transform.GetChild(0).GetComponent<Image>().enabled = true;
    }
    public void secondPuckComing() {
        Time.timeScale = 0.015f;
        padTPanel.transform.GetChild(0).GetComponent<Image>().enabled = true;
    }

    /// <summary>
    /// The first call only clears isFirstStepOfTut. The second call schedules endOfTutorial, which
    /// loads the start menu after 2 scaled seconds, which is 4 real seconds at timeScale 0.5.
    /// </summary>
    public void endOfTutPart() {
         Time.timeScale = 0.5f;
        padTPanel.transform.GetChild(0).GetComponent<Image>().enabled = false;
        catchTPanel.transform.GetChild(0).GetComponent<Image>().enabled = false;
        if (!isFirstStepOfTut) {
            StartCoroutine(endOfTutorial());
        }
        isFirstStepOfTut = false;
    }

    private IEnumerator endOfTutorial() {
        yield return new WaitForSeconds(2f);
        Application.LoadLevel("StartMenu");
    }
    
    /// <summary>
    /// Loops until gameOver stops it with StopCoroutine by the same string name, which works
    /// because it is started with the string overload. Each cycle waits one scaled second, fires
    /// once, then waits a random span between minTimeWait and maxTimeWait. In tutorial mode the
    /// first shot is tutorShoot1 and each later one is tutorShoot2.
    /// </summary>
    IEnumerator ActivatePuckGun()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (isTutorialMode)
            {
                if (isFirstPuck)
                {
                    puckGun.GetComponent<PuckGunController>().tutorShoot1();
                    isFirstPuck = false;
                }
                else
                {
                    puckGun.GetComponent<PuckGunController>().tutorShoot2();
                }
            }
            else
            {
                puckGun.GetComponent<PuckGunController>().shoot();
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(minTimeWait, maxTimeWait));
        }
    }

    void findTUI()
    {
        padTPanel = GameObject.Find("PanelPads");
        catchTPanel = GameObject.Find("PanelCatcher");
        blockTPanel = GameObject.Find("PanelBlocker");
    }
    /// <summary>
    /// Used outside tutorial mode: hides the three panel images and the two hint children, so no
    /// tutorial overlay shows.
    /// </summary>
    void hideTutUI()
    {
        padTPanel.GetComponent<Image>().enabled = false;
        padTPanel.transform.GetChild(0).GetComponent<Image>().enabled = false;
        catchTPanel.GetComponent<Image>().enabled = false;
        catchTPanel.transform.GetChild(0).GetComponent<Image>().enabled = false;
        blockTPanel.GetComponent<Image>().enabled = false;
    }
    /// <summary>
    /// Shows saves before goals, e.g. 2:1 after two saves and one goal.
    /// </summary>
    void updateScoreText()
    {
        scoreTitle.text = countOfCatches + ":" + countOfGoals;
    }

    public void addGoalVal()
    {
        // A puck still in flight when the match ended counts for nothing.
        if (countOfCatches >= maxScore || countOfGoals >= maxScore) {
            return;
        }
        countOfGoals++;
        goalEffect.Play();
        sounds[3].Play();
        updateScoreText();
        // The point that reaches maxScore ends the match; any other point goes on to
        // handleRecording.
        if (countOfGoals >= maxScore) {
            gameOver();
        } else {
            handleRecording();
        }
    }

    /// <summary>
    /// Reached only from addCatchVal or addGoalVal, on the point that makes one count equal
    /// maxScore.
    /// </summary>
    private void gameOver() {
        StopCoroutine("ActivatePuckGun");
        goalsText.text = "Goals: " + countOfGoals;
        savesText.text = "Saves: " + countOfCatches;
        // Positive exactly when saves reached maxScore first, since the other count is then below
        // it: 3:1 gives 2, while 1:3 gives -2 and a loss.
        int score = countOfCatches - countOfGoals;
        Debug.Log("sending custom event: " + EVENT_CATEGORY + countries[MenuController.curCountryID] + ", score = " + score);
        // The event ID is the prefix plus the country name, with the margin as its value. It is
        // sent for wins and losses alike.
        GameAnalytics.NewDesignEvent(EVENT_CATEGORY + countries[MenuController.curCountryID], score);
        if (score > 0) {
            gameOverText.text = WIN_TEXT;
            scoreText.text = "Score: " + score;
            Debug.Log("cur score = " + curScore + ", to add: " + score);
            curScore += score;
            AddScoreToLeaderBoard();
            // The share button appears only on a win, and only where Everyplay supports recording.
            shareButton.gameObject.SetActive(CanRecord());
            int gamesWon = PlayerPrefs.GetInt(KEY_GAMES_WON, 0);
            gamesWon++;
            Debug.Log("games won = " + gamesWon);
            PlayerPrefs.SetInt(KEY_GAMES_WON, gamesWon);
        } else {
            scoreText.text = string.Empty;
            gameOverText.text = LOSE_TEXT;
            shareButton.gameObject.SetActive(false);
        }
        gamesPlayedForOneCountryInARow++;
        Debug.Log("games played: " + gamesPlayedForOneCountryInARow);
        // Marks this country as played. The last check in checkAchievements needs such a key for
        // every ID in countries.
        PlayerPrefs.SetString(MenuController.curCountryID, "true");
        checkAchievements();
        // Started by name; it fades the panel in and later stops any running recording.
        StartCoroutine("ShowGameOverPanel");
    }

    /// <summary>
    /// Each achievement is reported only while its PlayerPrefs key is absent. The callback writes
    /// that key once the report succeeds, so later games skip it.
    /// </summary>
    void checkAchievements() 
    {
        // While signed out nothing is reported or marked, so these achievements are checked again
        // after a later signed-in game.
        if (!Social.localUser.authenticated) {
            return;
        }
        //like a pro ahievement
        if (!PlayerPrefs.HasKey("CgkI14qiw-EOEAIQEA") && (countOfCatches - countOfGoals) == maxScore) {
            // Saves minus goals equals maxScore only for a shutout, 3:0 when maxScore is 3.
            Debug.Log("achievement_like_a_pro");
            Social.ReportProgress("CgkI14qiw-EOEAIQEA", 100.0, (bool success) => {
                Debug.Log("achievement unlocked like a pro: " + success);
                if (success) PlayerPrefs.SetString("CgkI14qiw-EOEAIQEA", "unlocked");
            });
        }

        // you are there achievement
        if (!PlayerPrefs.HasKey("CgkI14qiw-EOEAIQEw") && (countOfGoals - countOfCatches) == maxScore) {
            // The reverse shutout, 0:3 when maxScore is 3.
            Debug.Log("achievement_are_you_there");
            Social.ReportProgress("CgkI14qiw-EOEAIQEw", 100.0, (bool success) => {
                Debug.Log("achievement unlocked are you there: " + success);
                if (success) PlayerPrefs.SetString("CgkI14qiw-EOEAIQEw", "unlocked");
            });
        }

        // real fan achievement
        if (!PlayerPrefs.HasKey("CgkI14qiw-EOEAIQFA") && gamesPlayedForOneCountryInARow == 10) {
            // Fires only on the exact count of 10 finished games held in
            // gamesPlayedForOneCountryInARow.
            Debug.Log("achievement_real_fan");
            Social.ReportProgress("CgkI14qiw-EOEAIQFA", 100.0, (bool success) => {
                Debug.Log("achievement unlocked real fan: " + success);
                if (success) PlayerPrefs.SetString("CgkI14qiw-EOEAIQFA", "unlocked");
            });
        }
        
        // terminator achievement
        if (!PlayerPrefs.HasKey("CgkI14qiw-EOEAIQEg") && !drag.hasDragged) {
            // restartGame clears drag.hasDragged before each new match.
            Debug.Log("achievement_terminator");
            Social.ReportProgress("CgkI14qiw-EOEAIQEg", 100.0, (bool success) => {
                Debug.Log("achievement unlocked terminator: " + success);
                if (success) PlayerPrefs.SetString("CgkI14qiw-EOEAIQEg", "unlocked");
            });
        }

        // nomad achievement(play in all countries)
        if (!PlayerPrefs.HasKey("CgkI14qiw-EOEAIQEQ") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQAw") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQBQ") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQCQ") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQCw") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQBw") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQCg") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQAg") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQDQ") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQDg") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQBA") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQAQ") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQCA") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQDw") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQDA") &&
            PlayerPrefs.HasKey("CgkI14qiw-EOEAIQBg")) {
            // Requires a played-marker key, set in gameOver, for each of the fifteen IDs in
            // countries.
            Debug.Log("achievement_nomad");
            Social.ReportProgress("CgkI14qiw-EOEAIQEQ", 100.0, (bool success) => {
                Debug.Log("achievement unlocked nomad: " + success);
                if (success) PlayerPrefs.SetString("CgkI14qiw-EOEAIQEQ", "unlocked");
            });
        }
    }

    /// <summary>
    /// Sends the whole running total curScore, not the single match margin, to the current
    /// country's leaderboard. When signed out, nothing is sent.
    /// </summary>
    public void AddScoreToLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(curScore, MenuController.curCountryID, (bool success) => {
                if (success)
                {
                    Debug.Log("Update Score Success");
                }
                else
                {
                    Debug.Log("Update Score Fail");
                }
            });
        }
        else
        {
            Debug.Log("AddScoreToLeaderBoard Update Score Fail");
        }
    }

    /// <summary>
    /// Waits one scaled second, then raises the alpha of the panel, its texts, icon and two buttons
    /// in 0.1 steps every 0.03 scaled seconds.
    /// </summary>
    IEnumerator ShowGameOverPanel()
    {
        yield return new WaitForSeconds(1);
        gameOverPanel.SetActive(true);
        float fade = 0f;
        while (fade <= 1)
        {
            gameOverPanel.GetComponent<CanvasRenderer>().SetAlpha(fade);
            gameOverText.GetComponent<CanvasRenderer>().SetAlpha(fade);
            savesText.GetComponent<CanvasRenderer>().SetAlpha(fade);
            goalsText.GetComponent<CanvasRenderer>().SetAlpha(fade);
            scoreText.GetComponent<CanvasRenderer>().SetAlpha(fade);
            gameOverIcon.GetComponent<CanvasRenderer>().SetAlpha(fade);
            restartButton.GetComponent<CanvasRenderer>().SetAlpha(fade);
            changeCountryButton.GetComponent<CanvasRenderer>().SetAlpha(fade);
            yield return new WaitForSeconds(0.03f);
            fade += 0.1f;
        }

        int gamesWon = PlayerPrefs.GetInt(KEY_GAMES_WON, 0);
        // games_won only grows on a win. The prompt therefore shows on the game-over screen of the
        // second win, and again after later losses until a third win.
        if (gamesWon == 2) {
            rateGamePanel.SetActive(true);
        }

        // A recording started by handleRecording keeps running through the final point, because
        // gameOver skips handleRecording. It is stopped only here.
        yield return new WaitForSeconds(1);
         Debug.Log("are we here? Recording = " + Everyplay.IsRecording());
        if (Everyplay.IsRecording()) {
            StopRecording();
        }
    }


    /// <summary>
    /// Counts restarts in PlayerPrefs and calls Appodeal.show(1) when the count before incrementing
    /// is a multiple of 3, i.e. on the 1st, 4th and 7th restart. The scene is not reloaded, so the
    /// panel is hidden by hand and curScore keeps its total.
    /// </summary>
    public void restartGame()
    {
        int gamesPlayed;
        if (PlayerPrefs.HasKey(KEY_GAMES_PLAYED)) {
            gamesPlayed = PlayerPrefs.GetInt(KEY_GAMES_PLAYED);
        } else  {
            gamesPlayed = 0;
        }
        Debug.Log("games played " + gamesPlayed+ ", %3 " + gamesPlayed % 3);
        if (gamesPlayed % 3 == 0) {
            Appodeal.show(1);
        }
        gamesPlayed++;
        PlayerPrefs.SetInt(KEY_GAMES_PLAYED, gamesPlayed);
        gameOverPanel.SetActive(false);
        drag.hasDragged = false;
        countOfCatches = 0;
        countOfGoals = 0;
        updateScoreText();
        StartCoroutine("ActivatePuckGun");
        Time.timeScale = 0.5f;
    }

    public void addCatchVal()
    {
        // Same guard as addGoalVal, so a save after either count has reached maxScore changes
        // nothing.
        if (countOfCatches >= maxScore || countOfGoals >= maxScore) {
            return;
        }
        saveEffect.Play();
        // Integer Range excludes its upper bound. The first call plays sounds[0] or sounds[1]; the
        // second always plays sounds[4].
        sounds[UnityEngine.Random.Range(0, 2)].Play();
        sounds[UnityEngine.Random.Range(4, 5)].Play();
        countOfCatches++;
        updateScoreText();
        if (countOfCatches >= maxScore) {
            gameOver();
        } else {
            handleRecording();
        }
    }

    void Update()
    {
        androidBackButton();
    }

    private void androidBackButton()
    {
        // Only on Android, where the back button arrives as Escape. GetKey is true on every frame
        // the key is held, so the load is requested on each such frame.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            GoToStartMenu();
            return;
        }
    }

    public void GoToStartMenu() {
        UnityEngine.SceneManagement.SceneManager.LoadScene ("StartMenu");
    }

    /// <summary>
    /// Logs readiness but returns true whenever Everyplay and recording are supported, whether or
    /// not recording is ready yet.
    /// </summary>
    private bool CanRecord() {
        bool isSupported = Everyplay.IsSupported();
        bool isRecordingSupported = Everyplay.IsRecordingSupported();
        bool isReady = Everyplay.IsReadyForRecording();
        Debug.Log("isSupported = " + isSupported + ", isRecordingSupported = " + isRecordingSupported + ", isReadyForRecording = " + isReady);
        return isSupported && isRecordingSupported;
    }

    private void StartRecording() {
        Debug.Log("everyplay recording started");
        Everyplay.StartRecording();
    }

    private void StopRecording() {
        Debug.Log("everyplay recording stopped");
        Everyplay.StopRecording();
    }

    /// <summary>
    /// Tags the recording with the country name and the saves-minus-goals margin, then opens the
    /// sharing dialog. The counts still hold the finished match, because only restartGame clears
    /// them.
    /// </summary>
    public void ShareRecording() {
        int score = countOfCatches - countOfGoals;
        Everyplay.SetMetadata(META_COUNTRY, countries[MenuController.curCountryID]);
        Everyplay.SetMetadata(META_SCORE, score);
        Debug.Log("share: country = " + countries[MenuController.curCountryID] + ", score = " + score);
        Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// Runs after each point that does not end the match. It stops any recording, then starts a new
    /// one when saves are one short of maxScore. With maxScore 3, a save to 2:0 starts recording,
    /// and a goal to 2:1 stops and restarts it, so the clip covers the deciding point.
    /// </summary>
    private void handleRecording() {
        if (Everyplay.IsRecording()) {
            Everyplay.StopRecording();
        }
        int maxScoreBeforePenalty = maxScore - 1;
        if (countOfCatches == maxScoreBeforePenalty && (Everyplay.IsReadyForRecording())) {
            Everyplay.StartRecording();
        }
    }

    public void RateGame() {
        // Hides the prompt before leaving the app for the store page.
        CloseRateGame();
        Application.OpenURL("market://details?id=com.lordatix.hockey");
    }

    public void CloseRateGame() {
        rateGamePanel.SetActive(false);
    }
}
