/*
 * Plays the game through Host.Launch and typed Host.Do lines ("click", "key", "axis", "set",
 * "frames") and then checks the controller's objects, the ship's body, the platforms and the saved
 * prefs. The constructor clears the static scene, prefs, achievements, axes, quit flag and
 * quality, and seeds Random with 7, so every fact starts from the same state. The static
 * properties look their objects up on each access, so they follow a scene rebuilt by Play. Place,
 * Land and Fall put the ship somewhere at rest and step frames so that physics and scoring react.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Engine state is static: the tests run one at a time, each from a fresh scene and cleared prefs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game, played through the example host's scene and typed lines.</summary>
public class GameTests
{
    /// <summary>
    /// Found by name on each access, so after GameObject.scene.Clear and a new launch it returns
    /// the new controller.
    /// </summary>
    static GameController gc => GameObject.Find("--------GameController-------").GetComponent<GameController>();
    static Rigidbody body => gc.ship.GetComponent<Rigidbody>();
    /// <summary>
    /// Kept in child order, so index a here is the a-th step of the staircase that the layout
    /// checks rely on.
    /// </summary>
    static Plane[] planes => gc.planeParent.transform.children.Select(c => c.GetComponent<Plane>()).ToArray();
    static Behaviour[] screenEffects => new Behaviour[] { gc.Cameras.GetComponent<BlurOptimized>(), gc.Cameras.GetComponent<Fisheye>(), gc.Cameras.GetComponent<Twirl>() };

    public GameTests()
    {
        GameObject.scene.Clear();
        PlayerPrefs.DeleteAll();
        SteamUserStats.achievements.Clear();
        Input.axes.Clear();
        Application.quit = false;
        QualitySettings.SetQualityLevel(0);
        // A fixed seed makes the random layout repeat from run to run, which the checks on indexes
        // and BigCube rely on.
        UnityEngine.Random.InitState(7);
    }

    /// <summary>
    /// Host.Do returns null when a line succeeds; any other result fails here, so a bad command
    /// stops the test at that line.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Assert.Null(Host.Do(line));
    }

    static void Play()
    {
        // Stepping two frames after RestartGame lets the run start before the caller moves the
        // ship.
        Host.Launch();
        Run("click RestartGame", "frames 2");
    }

    static void Place(Vector3 position)
    {
        gc.ship.transform.position = position;
        // Zeroing velocity makes the next frames start from rest, so the outcome comes only from
        // the new position.
        body.velocity = new Vector3(0, 0, 0);
    }

    static void Land(GameObject box)
    {
        // Puts the ship 0.505 above the box's top face, for example at 45.755 for a box at y 45
        // with y scale 0.5, and then gives it three frames to touch down.
        Place(box.transform.position + new Vector3(0, box.transform.localScale.y / 2 + 0.505f, 0));
        Run("frames 3");
    }

    static void Fall(float height)
    {
        // x 1000 is far from every platform, so the fast downward speed ends the run within two
        // frames; the height sets the score, as 95 gives 500 and 65 gives 200 below.
        Place(new Vector3(1000, height, -12));
        body.velocity = new Vector3(0, -101, 0);
        Run("frames 2");
    }

    [Fact]
    public void LaunchLaysOutTheStaircaseAndPutsBackTheSavedSettings()
    {
        // Saved before Launch so the launch reads them back.
        PlayerPrefs.SetInt("FLY_GAME_QUALITY", 2);
        PlayerPrefs.SetFloat("FLY_GAME_SOUND", 0.5f);
        PlayerPrefs.SetFloat("FLY_GAME_FXSOUND", 0.25f);
        PlayerPrefs.SetInt("FLY_GAME_LG", 1);
        Host.Launch();
        var p = planes;
        // Platform a stands at y 45 + 3a and z 12a, and its x shifts by -14 to 13 from the one
        // before, so a = 2 sits at y 51, z 24. Child 1 shows only on every tenth platform when
        // that platform is of the normal type.
        for (int a = 0; a < p.Length; a++)
        {
            var at = p[a].transform.position;
            Assert.Equal(45 + 3 * a, at.y);
            Assert.Equal(12 * a, at.z);
            Assert.InRange(at.x - (a == 0 ? 0 : p[a - 1].transform.position.x), -14, 13);
            Assert.Equal(a % 10 == 0 && p[a].planeType == Plane.typer.normal, p[a].transform.GetChild(1).gameObject.active);
        }
        Assert.Equal(QualitySettings.names, gc.qualityDP.options);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(0.5f, GameObject.FindGameObjectsWithTag("Music").Single().GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, gc.platformSound.volume);
        Assert.Equal("Oyna", gc.GetComponent<LgData>().textList[0].Label.text);
        // Before play the menu is open, the blur is on, the cursor shows, and the ship's Character
        // stays off.
        Assert.True(gc._mainMenu.active && gc.Cameras.GetComponent<BlurOptimized>().enabled && Cursor.visible);
        Assert.False(gc.ship.GetComponent<Character>().enabled);
    }

    [Fact]
    public void LoadsStartPlayAndKeepTheOneMusicObject()
    {
        Host.Launch();
        var music = GameObject.FindGameObjectsWithTag("Music").Single();
        // Single() also proves that the load made no second Music object; Assert.Same proves that
        // the first one survived.
        Run("click RestartGame", "frames 1");
        Assert.Equal("MainScene", Application.loadedLevelName);
        Assert.False(gc._mainMenu.active || gc.Cameras.GetComponent<BlurOptimized>().enabled || Cursor.visible);
        Assert.True(gc.ship.GetComponent<Character>().enabled);
        Assert.Same(music, GameObject.FindGameObjectsWithTag("Music").Single());
        Run("click SoundClicker");
        Assert.False(music.GetComponent<AudioSource>().isPlaying);
        Run("click OpenMainMenu");
        Assert.True(gc._mainMenu.active && Cursor.visible);
        // ParkurModu loads the other scene and closes the menu.
        Run("click ParkurModu", "frames 1");
        Assert.Equal("ParkurScene", Application.loadedLevelName);
        Assert.False(gc._mainMenu.active);
        Run("click OpenMainMenu", "click ExitGame");
        Assert.True(Application.quit);
    }

    [Fact]
    public void ShipJumpsOnlyFromAPlatformSteersAndCastsAShadow()
    {
        Play();
        // Child 4 serves as the shadow; at the start it sits 44.51 high, just under the ship.
        var shadow = gc.ship.transform.GetChild(4);
        Assert.Equal(44.51f, shadow.position.y, 3);
        Run("key Space", "frames 1");
        float rising = body.velocity.y;
        Assert.True(rising > 8);
        // A second Space in the air adds nothing, so the upward speed only drops.
        Run("key Space", "frames 1");
        Assert.True(body.velocity.y < rising);
        // Forward input sets z speed to exactly 10 without removing the rising speed.
        Run("axis Vertical 1", "frames 1");
        Assert.Equal(10, body.velocity.z, 3);
        Assert.True(body.velocity.y > 0);
        Run("axis Vertical 0", "axis Horizontal 1", "frames 30");
        Assert.True(gc.ship.transform.forward.x > 0.3f);
        // With nothing under the ship, the shadow is hidden.
        Place(new Vector3(1000, 50, 0));
        Run("frames 1");
        Assert.False(shadow.gameObject.active);
    }

    [Fact]
    public void FallingEndsTheRunAndOnlyABetterScoreIsKept()
    {
        Play();
        // Score is ten per unit above 45: (95 - 45) × 10 = 500.
        Place(new Vector3(0, 95, -12));
        Run("frames 1");
        Assert.Equal("500", gc.scoreLabel.text);
        Fall(95);
        Assert.True(gc._gameOverPanel.active);
        Assert.Equal(("500", "500"), (gc.normalScoreText.text, gc.bestScoreText.text));
        // Clearing the scene keeps PlayerPrefs, so the best score of 500 carries over while the
        // new run scores only 200.
        GameObject.scene.Clear();
        Play();
        Fall(65);
        Assert.Equal(("200", "500"), (gc.normalScoreText.text, gc.bestScoreText.text));
    }

    [Fact]
    public void ScoresSetTheSteamAchievements()
    {
        Play();
        foreach (var score in new[] { 500, 1000, 2500, 5000, 7500, 10000, 25000 })
        {
            // Each height reaches its score, as 2500 needs y 295; the seven thresholds unlock
            // NEW_ACHIEVEMENT_1_0 to _6 in this order.
            Place(new Vector3(0, 45 + score / 10, -12));
            Run("frames 1");
        }
        Assert.Equal(Enumerable.Range(0, 7).Select(i => "NEW_ACHIEVEMENT_1_" + i), SteamUserStats.achievements);
    }

    [Fact]
    public void LandingsFillTheBoosterBarAndESpendsABooster()
    {
        Play();
        var normal = planes.Where(p => p.planeType == Plane.typer.normal).Select(p => p.gameObject).ToArray();
        foreach (var plane in normal.Take(6))
            Land(plane);
        Assert.Equal("1", gc.boosterCountText.text);
        Assert.Equal(0.05f, gc.boosterSlider1.value, 3);
        // The ship leaves to the side first so that the next landing on normal[5] counts as a new
        // touch; a repeated platform leaves the second bar at 0.
        Place(new Vector3(1000, 200, 0));
        Run("frames 1");
        Land(normal[5]);
        Assert.Equal(0, gc.boosterSlider2.value);
        Land(normal[6]);
        Assert.Equal(0.15f, gc.boosterSlider1.value, 3);
        // The first bar drains to 0 within 190 idle frames.
        Run("frames 190");
        Assert.Equal(0, gc.boosterSlider1.value);
        // E spends the one booster and throws the ship upward faster than 10.
        Run("key E", "frames 1");
        Assert.Equal(0, gc.boosterCount);
        Assert.True(body.velocity.y > 10);
    }

    [Fact]
    public void BoosterNeedsOneInStockAndASecondBetweenUses()
    {
        Play();
        Run("key E", "frames 1");
        // With no booster in stock, E gives no lift.
        Assert.True(body.velocity.y <= 0);
        gc.boosterCount = 2;
        // The second E comes one frame after the first and is refused, leaving 1.
        Run("key E", "frames 1", "key E", "frames 30");
        Assert.Equal(1, gc.boosterCount);
        // About 71 frames after the first use, E is accepted again.
        Run("frames 40", "key E", "frames 1");
        Assert.Equal(0, gc.boosterCount);
    }

    [Fact]
    public void PlatformsBehindMoveAheadBigOnesBounceAndLaterOnesShrinkAndSlide()
    {
        Play();
        var p = planes;
        var big = p.First(x => x.planeType == Plane.typer.big);
        // Big platforms use mat2, hide their child 0 and bounce the ship faster than 15.
        Assert.Equal("mat2", big.GetComponent<Renderer>().material.name);
        Assert.False(big.transform.GetChild(0).gameObject.active);
        Land(big.gameObject);
        Assert.True(body.velocity.y > 15);
        float lastX = p[29].transform.position.x;
        // Climbing this far moves p[0] from behind to the front at y 129, z 348, near the last
        // platform's x, and makes lastindex 31, full size and not moving.
        Place(new Vector3(0, 446, 13));
        Run("frames 1");
        var moved = p[0].transform;
        Assert.Equal((129f, 348f), (moved.position.y, moved.position.z));
        Assert.InRange(moved.position.x, lastX - 19, lastX + 18);
        Assert.Equal(31, gc.lastindex);
        Assert.Equal(new Vector3(5, 0.5f, 5), moved.localScale);
        Assert.False(p[0].movement);
        // Higher up, p[2] gets a sliding range of start ± 15; after 60 frames x equals start −
        // 3.05, and it turns right within 250 more frames.
        Place(new Vector3(0, 1046, 25));
        Run("frames 1");
        float start = p[2].transform.position.x + 0.05f;
        Assert.Equal((start - 15, start + 15), (p[2].minx, p[2].maxX));
        Run("frames 60");
        Assert.Equal(start - 3.05f, p[2].transform.position.x, 2);
        Run("frames 250");
        Assert.True(p[2].right);
    }

    [Fact]
    public void CubesBounceTheShip()
    {
        Play();
        var cube = planes.First(p => p.planeType == Plane.typer.normal).transform.GetChild(0);
        // A cube bounces the ship once and then hides, so touching the same spot again gives no
        // bounce.
        Place(cube.position);
        Run("frames 1");
        Assert.True(body.velocity.y > 10);
        Assert.False(cube.gameObject.active);
        Place(cube.position);
        Run("frames 1");
        Assert.True(body.velocity.y < 1);
        var bigCube = GameObject.Find("BigCube");
        // BigCube bounces the ship on every landing.
        Land(bigCube);
        Assert.True(body.velocity.y > 15);
        Land(bigCube);
        Assert.True(body.velocity.y > 15);
    }

    [Fact]
    public void APickupStartsOneTimedEffectOnce()
    {
        Play();
        // The pickup is child 1 of the first platform where it shows; touching it plays smSound,
        // hides it and turns on exactly one of four effects, whose name appears in the label.
        var pickup = planes.First(p => p.transform.GetChild(1).gameObject.active).transform.GetChild(1);
        Place(pickup.position);
        Run("frames 2");
        Assert.True(gc.smSound.isPlaying);
        Assert.False(pickup.gameObject.active);
        var on = new[] { Time.timeScale == 0.5f }.Concat(screenEffects.Select(e => e.enabled)).ToArray();
        Assert.Single(on, true);
        string[] names = { "Slow motion", "Blur", "Fisheye", "Twirl" };
        Assert.Equal(names[Array.IndexOf(on, true)], gc.slowAnimator.GetComponent<Text>().text);
        // Frames per second at the current time scale: 120 under slow motion at 0.5, else 60. The
        // label's Deneme flag is off at 3.5 s, on and shown at 4.5 s, and both off by 5.5 s.
        int second = (int)(60 / Time.timeScale);
        Run("frames " + second * 7 / 2);
        Assert.False(gc.slowAnimator.GetBool("Deneme"));
        Run("frames " + second);
        Assert.True(gc.slowAnimator.GetBool("Deneme") && gc.slowAnimator.gameObject.active);
        Run("frames " + second);
        Assert.False(gc.slowAnimator.GetBool("Deneme") || gc.slowAnimator.gameObject.active);
        // The used pickup can't start a second effect.
        Place(pickup.position);
        Run("frames 2");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain(screenEffects, e => e.enabled);
    }

    [Fact]
    public void EffectsRunOneAtATimeAndEachPutsBackWhatItChanged()
    {
        Play();
        // All four are started at once; over 1600 frames no two may be on in the same frame, each
        // must appear, and at the end scale and screen effects are back to normal.
        gc.SlowMotion();
        gc.BlurScreen();
        gc.FishEyeScreen();
        gc.ShakeScreen();
        var seen = new bool[4];
        for (int i = 0; i < 1600; i++)
        {
            Run("frames 1");
            var on = new[] { Time.timeScale == 0.5f }.Concat(screenEffects.Select(e => e.enabled)).ToArray();
            Assert.True(on.Count(x => x) <= 1);
            if (on.Contains(true))
                seen[Array.IndexOf(on, true)] = true;
        }
        Assert.All(seen, Assert.True);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain(screenEffects, e => e.enabled);
    }

    [Fact]
    public void CameraFollowsOnlyTheShipsHeight()
    {
        Play();
        Place(new Vector3(3, 80, 5));
        Run("frames 1");
        // The ship's x 3 and z 5 leave the camera at x 0 and z -30.
        Assert.Equal(new Vector3(0, 25, -30), gc.Cameras.transform.position);
    }

    [Fact]
    public void SoundButtonAndSlidersSetMusicAndEffects()
    {
        Play();
        Run("click OpenMainMenu", "click OpenSettings");
        // Sound starts full when no volumes are saved.
        var music = GameObject.Find("[MUSICER]").GetComponent<AudioSource>();
        // Sound starts full when no volumes are saved.
        Assert.True(music.isPlaying && gc.soundOpen);
        Assert.Equal((1f, 1f, "sound on"), (gc.musicSliderD.value, gc.FxSliderD.value, gc.soundicon.sprite.name));
        Run("click SoundClicker");
        Assert.False(music.isPlaying || gc.soundOpen);
        Assert.Equal((0f, 0f, "sound off"), (gc.musicSliderD.value, gc.FxSliderD.value, gc.soundicon.sprite.name));
        Run("click SoundClicker");
        Assert.True(music.isPlaying && gc.soundOpen && gc.musicSliderD.value == 1);
        // The music slider sets the volume and saves it without stopping playback.
        Run("set musicSlider 0.4", "frames 30");
        Assert.True(music.isPlaying);
        Assert.Equal((0.4f, 0.4f, "sound on"), (music.volume, PlayerPrefs.GetFloat("FLY_GAME_SOUND"), gc.soundicon.sprite.name));
        float played = music.time;
        // At volume 0 the track does not advance, and raising the volume resumes it from the same
        // time.
        Run("set musicSlider 0", "frames 30", "set musicSlider 0.5");
        Assert.True(music.isPlaying);
        Assert.Equal(played, music.time);
        // One effects slider sets both effect sources and the saved value.
        Run("set fxSlider 0.3");
        Assert.Equal((0.3f, 0.3f, 0.3f), (gc.platformSound.volume, gc.smSound.volume, PlayerPrefs.GetFloat("FLY_GAME_FXSOUND")));
        Run("set musicSlider 0", "set fxSlider 0");
        Assert.Equal("sound off", gc.soundicon.sprite.name);
        // A paused platform sound stays paused through a landing.
        gc.platformSound.Pause();
        Land(planes[0].gameObject);
        Assert.False(gc.platformSound.isPlaying);
    }

    [Fact]
    public void LanguageChoiceRelabelsTextsAndEffectNames()
    {
        Host.Launch();
        // Choice 1 is saved and relabels the texts and the effect names.
        Run("click OpenSettings", "set languageDropdown 1");
        Assert.Equal(1, PlayerPrefs.GetInt("FLY_GAME_LG"));
        Assert.Equal(new[] { "Oyna", "Ayarlar", "Oyun bitti" }, gc.GetComponent<LgData>().textList.Select(l => l.Label.text));
        gc.BlurScreen();
        Assert.Equal("Bulanık", gc.slowAnimator.GetComponent<Text>().text);
    }

    [Fact]
    public void QualityChoiceIsSavedAndApplied()
    {
        Host.Launch();
        // The chosen level is saved and applied at once.
        Run("click OpenSettings", "set qualityDropdown 3");
        Assert.Equal((3, 3), (PlayerPrefs.GetInt("FLY_GAME_QUALITY"), QualitySettings.GetQualityLevel()));
    }

    [Fact]
    public void PanelsOpenAndCloseAndInfoStaysShutOverGameOver()
    {
        Play();
        Run("click infoButton");
        Assert.True(gc._infoPanel.active);
        Run("click infoClose");
        Assert.False(gc._infoPanel.active);
        Run("click infoButton", "click TuttorialOpen");
        Assert.True(gc._tutorialPanel.active && !gc._infoPanel.active);
        Run("click TuttorialClose", "click infoButton", "click GodModeOpen");
        Assert.True(gc._GodMode.active && !gc._infoPanel.active && !gc._tutorialPanel.active);
        // After the run ends, the info button no longer opens its panel.
        Fall(60);
        Run("click infoButton");
        Assert.False(gc._infoPanel.active);
        Run("click OpenMainMenu", "click OpenSettings");
        Assert.True(gc._settingsPanel.active && !gc._mainMenu.active);
        Run("click closeSettings");
        Assert.True(gc._mainMenu.active && !gc._settingsPanel.active);
    }

    [Fact]
    public void GodModeShowsTheSettingsAndWritesBackUpToTheFirstBadField()
    {
        Play();
        gc._settings.cameraPosition = new Vector3(1, 2, 3);
        Run("click infoButton", "click GodModeOpen", "frames 1");
        // The fields show the current settings, such as the camera's y of 2 and jumpForce 450.
        Assert.Equal(("450", "2"), (GameObject.Find("jumpForce").GetComponent<InputField>().text, GameObject.Find("cameraPosy").GetComponent<InputField>().text));
        // An empty rotateSpeed stops the write-back: moveSpeed 12 is written, while rotateSpeed 5
        // and jumpForce 450 stay as they were.
        Run("set moveSpeed 12", "set rotateSpeed", "set jumpForce 500", "set cameraPosx 9", "click ChangeValue");
        var settings = gc._settings;
        Assert.Equal((12, 5, 450), (settings.moveSpeed, settings.rotateSpeed, settings.jumpForce));
        // Once rotateSpeed holds a number, jumpForce 500 is written too, while the camera's x
        // stays 1.
        Run("set rotateSpeed 6", "click ChangeValue");
        Assert.Equal((6, 500, 1f), (settings.rotateSpeed, settings.jumpForce, settings.cameraPosition.x));
    }
}
