// The example host: what Unity's player and the game's scene would do, since neither can run here. It
// builds in code only the objects that the scripts look up, wires what the scene's inspector would,
// registers the build indexes and runs frames of 1/60 s from typed lines. It is not part of the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Host
{
    /// <summary>
    /// One frame's length in seconds. Engine.Frame multiplies it by Time.timeScale to get
    /// Time.deltaTime, but advances playing AudioSource times by the unscaled value.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    public const string Help = "frames N | key Space|E|Escape | axis Horizontal|Vertical V | click NAME | set NAME VALUE | quit";

    static void Main()
    {
        Launch();
        Console.WriteLine(Help);
        Console.WriteLine(Status());
        string line;
        // Three things end the loop: Application.Quit having run during a frame, the end of input
        // (ReadLine gives null), or a line that is "quit" once trimmed. The quit flag is tested
        // before reading, so nothing more is read after a frame quits.
        while (!Application.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var answer = Do(line);
            if (answer != null)
                Console.WriteLine(answer);
            // Status is printed after every line, including lines that were not understood, so the
            // screen is always shown after the message.
            Console.WriteLine(Status());
        }
    }

    /// <summary>Opens build index 0 as the player does at launch (no OnLevelWasLoaded) and runs its first frame.</summary>
    public static void Launch()
    {
        // The loader has to be in place before any script calls Application.LoadLevel. LoadLevel
        // destroys every object not marked kept and then calls this loader to build the next
        // scene.
        Application.loader = Build;
        // Build is called directly here, so no OnLevelWasLoaded is sent for index 0. A later
        // LoadLevel does send it.
        Application.loadedLevelName = Build(0);
        // This first frame starts every enabled behaviour that Build made, then runs Update and
        // one physics step, before the first line is read.
        Engine.Frame(FrameTime);
    }

    /// <summary>Acts on one typed line; returns a message for a line it does not know, else null.</summary>
    public static string Do(string line)
    {
        // A blank line gives no words, so FirstOrDefault is null, no case matches, and the message
        // below is returned.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // GameObject.Find skips objects that are not active in the hierarchy. A control on a
        // hidden panel therefore cannot be reached. For a name used twice, such as RestartGame,
        // the first active one in the scene list is taken.
        var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        // With fewer than three words the value is "", so "set NAME" on an input field empties its
        // text.
        var value = words.Length > 2 ? words[2] : "";
        switch (words.FirstOrDefault())
        {
            case "frames" when words.Length == 2 && int.TryParse(words[1], out var count):
                // "frames 0" or a negative count runs nothing. The loop also stops early if a
                // frame sets Application.quit.
                for (int i = 0; i < count && !Application.quit; i++)
                    Engine.Frame(FrameTime);
                return null;
            // Enum.TryParse is case-sensitive here and also accepts numbers, so "key 1" presses E.
            // Engine.Frame clears Input.down at its end, so the key is down for the next frame
            // only.
            case "key" when words.Length == 2 && Enum.TryParse<KeyCode>(words[1], out var key):
                Input.down.Add(key);
                return null;
            // Axis values are never cleared, so "axis Horizontal 1" holds until another axis line
            // replaces it. Invariant culture means "0.5" parses whatever the machine's locale.
            case "axis" when words.Length == 3 && (words[1] == "Horizontal" || words[1] == "Vertical") && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var axis):
                Input.axes[words[1]] = axis;
                return null;
            case "click" when target?.GetComponent<Button>() != null:
                target.GetComponent<Button>().onClick.Invoke();
                return null;
            // The set cases are tried in order: slider, then dropdown, then input field. A value
            // that does not parse for the object's control falls through to the message. The
            // slider clamps to 0..1 and calls its listeners only when the value changes.
            case "set" when target?.GetComponent<Slider>() != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var position):
                target.GetComponent<Slider>().value = position;
                return null;
            case "set" when target?.GetComponent<Dropdown>() != null && int.TryParse(value, out var option):
                target.GetComponent<Dropdown>().value = option;
                return null;
            case "set" when target?.GetComponent<InputField>() != null:
                target.GetComponent<InputField>().text = value;
                return null;
        }
        return "not understood, or nothing by that name shows: " + line + " (" + Help + ")";
    }

    /// <summary>What the screen shows, in one line.</summary>
    public static string Status()
    {
        // Relies on the names that Build gives. The controller is looked up afresh each time
        // because a level load replaces it.
        var gc = GameObject.Find("--------GameController-------").GetComponent<GameController>();
        // Null until GameController makes its copy of the music object, because Build takes the
        // template out of the scene list. Null is shown as "none".
        var music = GameObject.Find("[MUSICER]")?.GetComponent<AudioSource>();
        var panels = new[] { gc._mainMenu, gc._settingsPanel, gc._infoPanel, gc._tutorialPanel, gc._GodMode, gc._gameOverPanel, gc.bottomBar };
        // The fifth child that Build puts under the ship, the one named Shadow.
        var shadow = gc.ship.transform.GetChild(4).gameObject;
        // The z-nearest platform more than 5 ahead of the ship. With none, FirstOrDefault gives
        // (0.0, 0.0, 0.0).
        var next = gc.planeParent.transform.children.Select(p => p.position).Where(p => p.z > gc.ship.transform.position.z + 5).OrderBy(p => p.z).FirstOrDefault();
        var effects = new Behaviour[] { gc.Cameras.GetComponent<BlurOptimized>(), gc.Cameras.GetComponent<Fisheye>(), gc.Cameras.GetComponent<Twirl>() };
        var ship = gc.ship.transform;
        // Invariant formatting keeps decimal points as "." in every locale. The labels part reads
        // textList[0], the Play label, to show which language was applied last.
        return FormattableString.Invariant($"{Application.loadedLevelName} | ship {ship.position} facing {ship.forward} vy {gc.ship.GetComponent<Rigidbody>().velocity.y:F1}")
            + FormattableString.Invariant($" | shadow {(shadow.active ? shadow.transform.position.y.ToString("F2", CultureInfo.InvariantCulture) : "none")} | next platform {next}")
            + FormattableString.Invariant($" | score {gc.scoreLabel.text} | boosters {gc.boosterCount} bar {gc.boosterSlider1.value:F2} | shows {string.Join(",", panels.Where(p => p.active).Select(p => p.name))}")
            + FormattableString.Invariant($" | effects {string.Join(",", effects.Where(e => e.enabled).Select(e => e.GetType().Name))} time x{Time.timeScale}")
            + (gc.slowAnimator.gameObject.active ? " label '" + gc.slowAnimator.GetComponent<Text>().text + "'" : "")
            + FormattableString.Invariant($" | music {(music == null ? "none" : (music.isPlaying ? "playing " : "paused ") + music.volume)} | effect sounds {(gc.soundOpen ? "on" : "off")} | icon {gc.soundicon.sprite?.name}")
            + $" | labels {gc.GetComponent<LgData>().textList[0].Label.text} | quality {QualitySettings.names[QualitySettings.GetQualityLevel()]} | cursor {(Cursor.visible ? "shown" : "hidden")}"
            + $" | achievements {string.Join(",", SteamUserStats.achievements)} | best {gc.bestScoreText.text} run {gc.normalScoreText.text}";
    }

    /// <summary>
    /// The scene of a build index: 0 is "MainScene", which opens on the main menu; 1, the parkour
    /// mode, is the same layout under its own name, starting play at once.
    /// </summary>
    static string Build(int level)
    {
        // Every call builds a whole scene from nothing. When reached through LoadLevel, the
        // previous scene's objects have already been destroyed.
        var gc = Make<GameController>("--------GameController-------");
        var lg = gc.gameObject.AddComponent<LgData>();
        gc._settings = new SettingsData();
        // Only index 0 opens on the main menu. Any other index builds the parkour layout and
        // returns "ParkurScene".
        gc.mainMenu = level == 0;

        // The start box is 1 high at y 44, so its top is at 44.5. The unit ship at y 45 has its
        // bottom at 44.5 too, so the first physics step lands it there and sends OnCollisionEnter.
        Box("Start", null, new Vector3(0, 44, -12), new Vector3(10, 1, 10)).tag = "Plane";
        gc.ship = Box("Game_Player", null, new Vector3(0, 45, -12), new Vector3(1, 1, 1));
        gc.ship.tag = "Player";
        // Angular velocity is multiplied by 1 − 3 × dt each step, which is 0.95 per frame at 1/60
        // s.
        gc.ship.AddComponent<Rigidbody>().angularDrag = 3;
        gc.ship.AddComponent<Character>();
        for (int i = 0; i < 5; i++)
            Child(i == 4 ? "Shadow" : "Part " + i, gc.ship);

        gc.planeParent = new GameObject("Planes");
        Material mat1 = new Material { name = "mat1" }, mat2 = new Material { name = "mat2" };
        for (int a = 0; a < 30; a++)
        {
            // All 30 platforms start at the origin under Planes, and Status reads their positions
            // from there.
            var plane = Box("Plane " + a, gc.planeParent, new Vector3(0, 0, 0), new Vector3(10, 1, 10));
            plane.tag = "Plane";
            plane.AddComponent<Renderer>();
            var kind = plane.AddComponent<Plane>();
            kind.mat1 = mat1;
            kind.mat2 = mat2;
            // Both are trigger boxes, set in the plane's local space. Landing does not stop on
            // them; overlapping one sends OnTriggerEnter to its object instead.
            Box("Cube", plane, new Vector3(-2, 1, 2), new Vector3(1, 1, 1), true).AddComponent<Cuber>();
            Box("Pickup", plane, new Vector3(2, 1, -2), new Vector3(1, 1, 1), true).AddComponent<SlowMotion>();
        }
        // A solid 2-unit cube spanning y 44.5 to 46.5 and z −17 to −15, just behind the start
        // box's back edge at z −17.
        Box("BigCube", null, new Vector3(0, 45.5f, -16), new Vector3(2, 2, 2)).AddComponent<Cuber>().cubers = Cuber.typeCube.big;

        gc.Cameras = new GameObject("Cameras");
        gc.Cameras.transform.position = new Vector3(0, -10, -30);
        gc.Cameras.AddComponent<CameraFollow>().target = gc.ship;
        // All three effects start off. Status lists only those that are enabled.
        gc.Cameras.AddComponent<BlurOptimized>().enabled = false;
        gc.Cameras.AddComponent<Fisheye>().enabled = false;
        gc.Cameras.AddComponent<Twirl>().enabled = false;

        // The music prefab is an asset, not a scene object: GameController makes the one copy.
        gc.Musicer = new GameObject("[MUSICER]") { tag = "Music" };
        gc.Musicer.AddComponent<Musicer>();
        gc.Musicer.AddComponent<AudioSource>();
        // The GameObject constructor adds every object to the scene list. Removing the template
        // hides it from Find and keeps its Musicer from ever starting; only the copy joins the
        // scene.
        GameObject.scene.Remove(gc.Musicer);
        Make<Button>("SoundClicker");

        gc.scoreLabel = Make<Text>("Score");
        gc.boosterCountText = Make<Text>("BoosterCount");
        gc.boosterSlider1 = Make<Slider>("Booster1");
        gc.boosterSlider2 = Make<Slider>("Booster2");
        gc.soundicon = Make<Image>("SoundIcon");
        // Status prints the sound icon's sprite name, so these two names show which sprite is set.
        gc.sound1icon = new Sprite { name = "sound on" };
        gc.sound2icon = new Sprite { name = "sound off" };
        gc.slowAnimator = Make<Animator>("EffectLabel");
        gc.slowAnimator.gameObject.AddComponent<Text>();
        // Hidden at the start. Status adds the effect label only while this object is active.
        gc.slowAnimator.gameObject.active = false;
        gc.smSound = Make<AudioSource>("PickupSound");
        gc.platformSound = Make<AudioSource>("LandingSound");

        // Panel leaves each panel inactive and without a parent. Because Find ignores inactive
        // objects, their buttons cannot be clicked until game code shows the panel.
        gc._mainMenu = Panel("MainMenu");
        gc._settingsPanel = Panel("Settings");
        gc._gameOverPanel = Panel("GameOver");
        gc._infoPanel = Panel("Info");
        gc._tutorialPanel = Panel("Tutorial");
        gc._GodMode = Panel("GodMode");
        gc.bottomBar = Panel("BottomBar");
        // The bottom bar is the only panel visible from the start.
        gc.bottomBar.active = true;
        gc.bestScoreText = Make<Text>("BestScore", gc._gameOverPanel);
        gc.normalScoreText = Make<Text>("RunScore", gc._gameOverPanel);
        // Each name must be a public method of GameController; Buttons looks it up by that name.
        Buttons(gc, gc._mainMenu, "RestartGame", "ParkurModu", "OpenSettings", "ExitGame");
        Buttons(gc, gc._gameOverPanel, "RestartGame");
        Buttons(gc, gc.bottomBar, "infoButton", "OpenMainMenu");
        Buttons(gc, gc._infoPanel, "infoClose", "TuttorialOpen", "GodModeOpen");
        Buttons(gc, gc._tutorialPanel, "TuttorialClose");
        Buttons(gc, gc._settingsPanel, "closeSettings");

        gc.musicSliderD = Make<Slider>("musicSlider", gc._settingsPanel);
        gc.musicSliderD.onValueChanged.AddListener(gc.MusicChanged);
        gc.FxSliderD = Make<Slider>("fxSlider", gc._settingsPanel);
        gc.FxSliderD.onValueChanged.AddListener(gc.FxChanged);
        gc.qualityDP = Make<Dropdown>("qualityDropdown", gc._settingsPanel);
        gc.qualityDP.onValueChanged.AddListener(gc.ChangedQualityLevel);
        gc.lgDP = Make<Dropdown>("languageDropdown", gc._settingsPanel);
        // Index 0 is English and 1 is Türkçe. Setting the index it already has calls no listener.
        gc.lgDP.AddOptions(new List<string> { "English", "Türkçe" });
        gc.lgDP.onValueChanged.AddListener(gc.ChangeLeanguage);

        var god = gc._GodMode.AddComponent<SettingsChanger>();
        god._gm = gc;
        // One InputField child is made per public InputField field of SettingsChanger and named
        // after the field, so "set FIELD VALUE" types into the field the script reads.
        foreach (var field in typeof(SettingsChanger).GetFields().Where(f => f.FieldType == typeof(InputField)))
            field.SetValue(god, Make<InputField>(field.Name, gc._GodMode));
        god.toggle = Make<Toggle>("Toggle", gc._GodMode);
        Buttons(god, gc._GodMode, "ChangeValue");

        // Each label's lgValue holds the English text first, then the Turkish, in the same order
        // as the language dropdown's options.
        lg.textList = new List<lgDataClass>
        {
            Label("PlayLabel", gc._mainMenu, "Play", "Oyna"),
            Label("SettingsLabel", gc._settingsPanel, "Settings", "Ayarlar"),
            Label("GameOverLabel", gc._gameOverPanel, "Game over", "Oyun bitti"),
        };
        lg.obstaclesLG = new obstacleClass
        {
            SlowMotion = new[] { "Slow motion", "Ağır çekim" },
            Blur = new[] { "Blur", "Bulanık" },
            Shake = new[] { "Twirl", "Girdap" },
            Fish = new[] { "Fisheye", "Balık gözü" },
        };
        // The returned name becomes Application.loadedLevelName, which Status prints first.
        return level == 0 ? "MainScene" : "ParkurScene";
    }

    static GameObject Child(string name, GameObject parent, Vector3 local = default)
    {
        var child = new GameObject(name);
        // Order matters: SetParent keeps the world position, so localPosition is set only
        // afterwards to place the child relative to its parent.
        if (parent != null)
            child.transform.SetParent(parent.transform);
        child.transform.localPosition = local;
        return child;
    }

    static GameObject Box(string name, GameObject parent, Vector3 local, Vector3 size, bool trigger = false)
    {
        var box = Child(name, parent, local);
        box.transform.localScale = size;
        // The collider box spans the object's localScale around its position, so size sets both
        // how big the object is and what it hits.
        box.AddComponent<Collider>().isTrigger = trigger;
        return box;
    }

    static T Make<T>(string name, GameObject parent = null) where T : Component, new() => Child(name, parent).AddComponent<T>();

    static GameObject Panel(string name)
    {
        var panel = new GameObject(name);
        panel.active = false;
        return panel;
    }

    /// <summary>A button per handler, each calling the handler by name as the inspector's wiring does.</summary>
    static void Buttons(object handlers, GameObject panel, params string[] names)
    {
        foreach (var name in names)
        {
            var method = handlers.GetType().GetMethod(name);
            // The method is found once per name. Each click invokes it on handlers with no
            // arguments.
            Make<Button>(name, panel).onClick.AddListener(() => method.Invoke(handlers, null));
        }
    }

    static lgDataClass Label(string name, GameObject panel, params string[] texts) =>
        new lgDataClass { Label = Make<Text>(name, panel), lgValue = texts.ToList() };
}
