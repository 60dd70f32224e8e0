// The start: does the engine's part. It builds the StartMenu and ActiveGame scenes as their scene
// files would, runs the frames, and reads typed commands that stand for the player's touches and
// the engine's physics (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each typed line is one command: "tap", "drag", "hit", "escape", "wait" or "show", and each line
/// is followed by a zero-length frame.
/// </summary>
public static class Program
{
    // In the order of MenuController.countries.
    static readonly string[] countryNames = { "USA", "Russia", "Finland", "Canada", "CzechRepublic", "Belarus", "Slovakia", "Germany", "Ukraine", "Kazakhstan", "Poland", "Latvia", "Sweden", "Switzerland", "World" };
    /// <summary>
    /// One frame at 60 frames a second; "wait" divides its seconds by this, so "wait 1.5" gives
    /// Math.Round(1.5 / 0.016667) = 90 frames.
    /// </summary>
    const float frame = 1f / 60;

    public static void Main()
    {
        // Scenes are builder methods keyed by name, so SceneManager.LoadScene only has to record a
        // name for Engine.Frame to rebuild the scene later.
        Engine.scenes["StartMenu"] = StartMenu;
        Engine.scenes["ActiveGame"] = ActiveGame;
        SceneManager.LoadScene("StartMenu");
        // LoadScene only stores the name, and this frame clears the object list, runs StartMenu
        // and calls Awake and Start, so the menu exists before the first command.
        Engine.Frame(0);
        string line;
        // Input ends at end of stream or at a line that is "quit" once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // Empty entries are dropped, so "tap   x" splits into two words, and a blank line
                // gives an empty array, which Run ignores.
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // As the engine does, an exception is logged and the game goes on: a tap on a hidden
                // button or a word that is not a number ends here.
                Console.WriteLine((e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message);
            }
            // A frame with no time in it: a requested scene loads and a held key is read.
            Engine.Frame(0);
            // The key is cleared after the frame that read it, so one "escape" is seen by exactly
            // one round of Update calls.
            Input.held.Clear();
        }
    }

    static void Run(string[] words)
    {
        // FirstOrDefault gives null for an empty line, which the first case returns on. A command
        // with the wrong number of words fails its "when" guard and ends as "unknown command".
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "tap" when words.Length > 1:
                Tap(words[1], words.Skip(2).ToArray());
                return;
            case "drag" when words.Length == 4:
                // The typed numbers go straight into Input.mousePosition, and drag copies x and y
                // onto the gear as world coordinates while keeping its z.
                Input.mousePosition = new Vector3(Number(words[2]), Number(words[3]), 0);
                Send(words[1], "OnMouseDrag", null);
                return;
            case "hit" when words.Length == 2:
                // Fired pucks are clones added to the end of Engine.objects, so LastOrDefault
                // picks the newest puck whose PuckHandler still reports active. The prefab itself
                // is off the list and never matches.
                GameObject puck = Engine.objects.LastOrDefault(o => o.tag == "Puck" && o.GetComponent<PuckHandler>().isActive());
                if (puck == null) Console.WriteLine("no active puck");
                else Send(words[1], "OnCollisionEnter", new Collision { gameObject = puck });
                return;
            case "escape":
                Input.held.Add(KeyCode.Escape);
                return;
            case "wait" when words.Length == 2:
                // Each of the frames advances Time.time by the frame length times Time.timeScale,
                // so coroutine waits and delayed destroys come due in order.
                for (int i = (int)Math.Round(Number(words[1]) / frame); i > 0; i--) Engine.Frame(frame);
                return;
            case "show":
                Show();
                return;
        }
        Console.WriteLine("unknown command: " + string.Join(" ", words));
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same on any system locale. A word that is not a
        // number throws a FormatException, which Main prints.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Tap(string methodName, string[] args)
    {
        // Loading a scene clears the object list, so only one controller is present. The cast lets
        // ?? join the two component types. First throws when neither is found, and Main reports
        // that.
        MonoBehaviour controller = Engine.objects.Select(o => (MonoBehaviour)o.GetComponent<MenuController>() ?? o.GetComponent<ActiveGameController>()).First(c => c != null);
        // DeclaredOnly limits taps to public methods written on the controller class itself, so
        // inherited members such as StartCoroutine cannot be invoked this way.
        MethodInfo method = controller.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // The number of extra words must equal the method's parameter count, otherwise the tap is
        // refused with a message instead of an exception.
        if (method == null || method.GetParameters().Length != args.Length)
        {
            Console.WriteLine("no button for " + methodName + " " + string.Join(" ", args));
            return;
        }
        // Each word is converted to its parameter's type, for example "3" to the int 3. Exceptions
        // thrown inside the method arrive wrapped by Invoke, which is why Main prints the inner
        // exception.
        method.Invoke(controller, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    static void Send(string name, string message, object value)
    {
        // GameObject.Find skips objects that are inactive in the hierarchy, so hidden objects
        // cannot be dragged or hit.
        GameObject target = GameObject.Find(name);
        if (target == null) Console.WriteLine("no object " + name);
        else target.SendMessage(message, value);
    }

    static void Show()
    {
        Console.WriteLine("-- screen --");
        // Children of an inactive panel are left out as well, because activeInHierarchy checks
        // every parent.
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            string line = "  " + o.name;
            Text text = o.GetComponent<Text>();
            Image image = o.GetComponent<Image>();
            Button button = o.GetComponent<Button>();
            CanvasRenderer canvas = o.GetComponent<CanvasRenderer>();
            Renderer renderer = o.GetComponent<Renderer>();
            // UI objects take their alpha from the CanvasRenderer, objects with a Renderer take it
            // from their material colour, and anything else counts as opaque, so it is not
            // printed.
            float alpha = canvas != null ? canvas.alpha : renderer != null ? renderer.material.color.a : 1;
            if (text != null) line += " \"" + text.text + "\"";
            if (image != null && image.enabled && image.overrideSprite != null) line += " [" + image.overrideSprite.name + "]";
            if (image != null && !image.enabled) line += " (hidden)";
            if (button != null && !button.interactable) line += " (disabled)";
            if (alpha < 1) line += " (alpha " + alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")";
            // Positions are printed only for pucks and for objects with drag, the ones that move
            // during play.
            if (o.tag == "Puck" || o.GetComponent<drag>() != null) line += " at " + o.transform.position;
            Console.WriteLine(line);
        }
    }

    static void StartMenu()
    {
        // The assignments below stand in for the references a scene file would set on the
        // controller.
        MenuController menu = new GameObject("MenuController").AddComponent<MenuController>();
        menu.loadingState = Art("loading");
        menu.loginImage = Art("login");
        menu.gpsImage = Art("gps");
        Transform canvas = new GameObject("Canvas").transform;
        menu.loginButton = Press("ButtonLogin", canvas);
        menu.loginButton.image.sprite = menu.loginImage;
        menu.playButton = Press("ButtonPlay", canvas);
        menu.countryStatsButton = Press("ButtonCountryStats", canvas);
        // ButtonHTP is not stored on the controller, so it only appears in "show" and cannot be
        // tapped through a field.
        Press("ButtonHTP", canvas);
        menu.loginMsg = Label("LoginMsg", canvas, "Sign in to see the leaderboard").gameObject;
        menu.chooseCountryPanel = Panel("PanelCountry", canvas);
        // One button per name, in countryNames order, placed under the country panel, so index i
        // of the array matches country i.
        menu.contryButtons = countryNames.Select(name => Press("Button" + name, menu.chooseCountryPanel.transform)).ToArray();
        menu.gpsPanel = Panel("PanelGPS", canvas);
        foreach (string name in new[] { "ButtonLeaderboards", "ButtonAchievements", "ButtonSignOut" }) Press(name, menu.gpsPanel.transform);
        // The GPS panel starts inactive, which also hides its three child buttons from Find and
        // Show.
        menu.gpsPanel.SetActive(false);
    }

    static void ActiveGame()
    {
        ActiveGameController game = new GameObject("GameController").AddComponent<ActiveGameController>();
        game.startWait = 1;
        game.minTimeWait = 1;
        game.maxTimeWait = 3;
        // The order of these names fixes the indices of game.sounds; the boards below use index 2,
        // the "hitSound" source.
        game.sounds = new[] { "saveSound1", "saveSound2", "hitSound", "goalSound", "crowdSound" }.Select(name => new GameObject(name).AddComponent<AudioSource>()).ToArray();
        new GameObject("saveEffect").AddComponent<Animation>();
        new GameObject("goalEffect").AddComponent<Animation>();

        Transform canvas = new GameObject("Canvas").transform;
        game.scoreTitle = Label("ScoreTitle", canvas, "0:0");
        Press("ButtonMenu", canvas);
        // Each panel gets a child panel named with a "Hint" suffix, built by passing the new
        // panel's transform as the parent.
        foreach (string name in new[] { "PanelPads", "PanelCatcher", "PanelBlocker" }) Panel(name + "Hint", Panel(name, canvas).transform);
        game.gameOverPanel = Panel("PanelGameOver", canvas);
        Transform over = game.gameOverPanel.transform;
        game.gameOverText = Label("GameOverText", over, "");
        game.savesText = Label("SavesText", over, "");
        game.goalsText = Label("GoalsText", over, "");
        game.scoreText = Label("ScoreText", over, "");
        game.gameOverIcon = Panel("GameOverIcon", over).GetComponent<Image>();
        game.restartButton = Press("ButtonRestart", over);
        game.changeCountryButton = Press("ButtonChangeCountry", over);
        game.shareButton = Press("ButtonShare", over);
        game.rateGamePanel = Panel("PanelRate", canvas);
        game.yesRateButton = Press("ButtonRateYes", game.rateGamePanel.transform);
        game.noRateButton = Press("ButtonRateNo", game.rateGamePanel.transform);
        game.laterRateButton = Press("ButtonRateLater", game.rateGamePanel.transform);

        ScoreDetect net = new GameObject("goal").AddComponent<ScoreDetect>();
        net.gameController = game;
        net.isGoal = true;
        new GameObject("boards").AddComponent<BulckScript>().rumpHit = game.sounds[2];
        new GameObject("missZone").AddComponent<MissDetect>();

        // The prefab is an asset, not a part of the scene.
        GameObject puck = new GameObject("puck") { tag = "Puck" };
        puck.AddComponent<PuckHandler>();
        puck.AddComponent<Rigidbody>();
        GameObject puck2 = new GameObject("puck2");
        puck2.transform.SetParent(puck.transform);
        puck2.AddComponent<Renderer>();
        // Off the list, the prefab gets no Update calls and is hidden from Find and Show, but its
        // transform still holds puck2, so Instantiate copies both.
        Engine.objects.Remove(puck);
        Engine.objects.Remove(puck2);

        PuckGunController gun = new GameObject("puckGun").AddComponent<PuckGunController>();
        // With the goal at the origin, shots travel from z = 12 toward z = 0.
        gun.transform.position = new Vector3(0, 0.5f, 12);
        gun.puck = puck;
        gun.gameController = game;
        gun.goal = net.transform;
        // The gear sits just in front of the goal; the two tutorial shots aim straight at these
        // positions.
        gun.catcher = Gear("catcher", game, new Vector3(-0.5f, 0.8f, 0.5f));
        gun.pads = Gear("pads", game, new Vector3(0, 0.2f, 0.5f));
        gun.goalWidth = 1.8f;
        gun.goalHeight = 1.2f;
        gun.speed = 20;
    }

    /// <summary>
    /// Gear carries drag, so the player can move it, and a ScoreDetect whose isGoal stays false, so
    /// a puck touching it counts as a save.
    /// </summary>
    static Transform Gear(string name, ActiveGameController game, Vector3 position)
    {
        GameObject gear = new GameObject(name);
        gear.transform.position = position;
        gear.AddComponent<drag>();
        gear.AddComponent<ScoreDetect>().gameController = game;
        return gear.transform;
    }

    static Sprite Art(string name)
    {
        // Only the name matters: Show prints it in brackets for an image.
        return new Sprite { name = name };
    }

    /// <summary>
    /// The CanvasRenderer supplies the alpha that Show reports; the Image is what Button.image
    /// looks up on the same object.
    /// </summary>
    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = new GameObject(name);
        panel.transform.SetParent(parent);
        panel.AddComponent<CanvasRenderer>();
        panel.AddComponent<Image>();
        return panel;
    }

    static Button Press(string name, Transform parent)
    {
        // The button is added to a panel so that it shares that panel's Image, which Button.image
        // returns.
        return Panel(name, parent).AddComponent<Button>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        GameObject label = new GameObject(name);
        label.transform.SetParent(parent);
        label.AddComponent<CanvasRenderer>();
        Text component = label.AddComponent<Text>();
        component.text = text;
        return component;
    }
}
