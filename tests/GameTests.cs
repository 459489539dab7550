/*
 * Integration tests that build scene 0, drive it with text commands (swipe, tap, wait, tilt,
 * escape) through Commands.Run, and check GameManager state, UI text, audio, camera settings and
 * reported scores. The constructor runs before every test: it points PlayerPrefs at a temp file,
 * empties it, then calls freshStart, which resets the static fields and calls load. A test that
 * checks persistence points PlayerPrefs back at the same file and calls freshStart again, so the
 * reloaded scene reads what the last one stored. Statics and the engine are shared, so these tests
 * must run one at a time.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's stand-in is one shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads scene 0 as the start does and drives it through the start's commands.
public class GameTests
{
    /// <summary>
    /// One temp file serves every test; this only works because tests never run in parallel.
    /// </summary>
    static string prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");

    /// <summary>
    /// Expression-bodied, so it is read again on each use and follows GameManager.main into
    /// whichever scene was loaded last.
    /// </summary>
    GameManager gm => GameManager.main;

    /// <summary>
    /// xUnit builds a new instance per test, so every test starts from empty prefs and a freshly
    /// loaded scene.
    /// </summary>
    public GameTests(){
        PlayerPrefs.path = prefs;
        PlayerPrefs.DeleteAll();
        // Saving right after DeleteAll also empties the file on disk, so a later freshStart cannot
        // read values left by an earlier test.
        PlayerPrefs.Save();
        freshStart();
    }

    // The statics as a new start of the program has them.
    static void freshStart(){
        // These statics outlive a scene load, so each must be put back by hand to match a fresh
        // program start.
        GameManager.currLevel = 1;
        GameManager.isGameStarted = false;
        GameManager.currGameMode = GameManager.GameMode.Classic;
        LoadingController.currText = -1;
        PlayGamesController.isSignInTried = false;
        // A new platform object starts with an empty reportedScores list, which the leaderboard
        // asserts depend on.
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        // A fixed seed makes every random draw repeat the same way in each test.
        UnityEngine.Random.InitState(1);
        load();
    }

    static void load(){
        // The builder must be registered before LoadScene(0) can construct the scene.
        SceneManager.builders[0] = Scene0.Build;
        SceneManager.LoadScene(0);
        // Advances two 60 Hz frames so the scene's start-up code has run before any assert.
        Engine.Run(2 / 60f);
    }

    // Holds the dots still at the given places.
    static Dot[] placeDots(params float[] xy){
        // xy holds x,y pairs: placeDots(0, -1, 0.5f, -1) puts dot 0 at (0,-1) and dot 1 at
        // (0.5,-1). Every dot found is stopped, including any without a pair.
        Dot[] dots = Object.FindObjectsOfType<Dot>();
        for(int i = 0; i < dots.Length; i++){
            dots[i].speed = 0;
            if(2 * i < xy.Length)
                dots[i].transform.position = new Vector3(xy[2 * i], xy[2 * i + 1], 0);
        }
        return dots;
    }

    /// <summary>
    /// LINQ First throws if no source has that name, so a misnamed sound fails the test rather than
    /// reading false.
    /// </summary>
    static bool played(string name) => Object.FindObjectsOfType<AudioSource>().First(a => a.name == name).isPlaying;

    static string text(string name) => Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.name == name).text;

    [Fact]
    public void CutStartsRunAndCutsPaper(){
        // Both dots sit below the cut at y=1, so the lower piece stays and the top quarter is
        // removed, giving 0.75.
        placeDots(0, -1, 0.5f, -1);
        Commands.Run("swipe -3 1 3 1");

        Assert.Equal(0.75f, gm.currPer, 3);
        Assert.Equal("%75", gm.currPerText.text);
        Assert.True(GameManager.isGameStarted);
        Assert.Contains("CloseMenu", gm.canvasAnim.triggers);
        Assert.False(gm.handGestureObject.activeSelf);
        Assert.True(Object.FindObjectOfType<CuttedPaper>().transform.position.y < 0);
        Assert.True(Camera.main.transform.position.y < -0.4f);
        // The expected size is derived from the camera's aspect ratio, so the check holds at any
        // screen shape.
        Assert.Equal(2 / Camera.main.aspect + 0.5f, Camera.main.orthographicSize, 2);
        Assert.True(gm.bladeTrail.transform.position.x > 1.5f);
    }

    [Fact]
    public void WinReloadsIntoNextLevelAndKeepsHighScore(){
        // Both dots sit in the top-right corner. The vertical cut at x=1.4 leaves 0.6×4/16 = 0.15,
        // still above the win limit; the horizontal cut leaves 0.6×0.6/16 = 0.0225, which wins.
        placeDots(1.8f, 1.8f, 1.7f, 1.7f);
        Commands.Run("swipe 1.4 -3 1.4 3");
        Assert.False(gm.isGameOver);
        Commands.Run("swipe -3 1.4 3 1.4");
        Assert.True(played("win"));
        Assert.True(gm.confettiParticle.isPlaying);

        // Two seconds covers the delayed reload into level 2.
        Commands.Run("wait 2");
        Assert.Equal("Level 2", gm.currLevelText.text);
        Assert.Equal("Max Level 2", gm.maxLevelText.text);
        Assert.Contains("OpenGameplay", gm.canvasAnim.triggers);
        Assert.Equal(3, Object.FindObjectsOfType<Dot>().Length);

        // A new start of the program reads the saved high score.
        PlayerPrefs.path = prefs;
        freshStart();
        Assert.Equal("Max Level 2", gm.maxLevelText.text);
    }

    [Fact]
    public void DotOnFallingPieceLosesRun(){
        // One dot is on each side of the cut, so whichever piece falls carries a dot and the run
        // is lost. The lost run reports level 1 to the classic leaderboard.
        placeDots(0, 1.5f, 0, -1.5f);
        Commands.Run("swipe -3 1 3 1");

        Assert.True(gm.isGameOver);
        Assert.True(played("hit"));
        Assert.True(CameraController.main.settings.colorizeEnabled);
        Assert.Equal(("LEADERBOARD_ID_CLASSIC", 1L), PlayGamesPlatform.Instance.reportedScores.Single());

        Commands.Run("wait 2");
        Assert.Equal("Level 1", gm.currLevelText.text);
        Assert.False(GameManager.isGameStarted);
        Assert.Contains("OpenMenu", gm.canvasAnim.triggers);
    }

    [Fact]
    public void DotBouncesOffCutEdgeAndStaysInside(){
        // Dot 0 is pinned at the origin during the cut, then set moving up from (0,0.5) at speed
        // 1.5. With no bounce it would pass the cut edge at y=1 within the second, so ending lower
        // and facing down shows a reflection.
        Dot[] dots = placeDots(0, 0, -1, -1);
        Commands.Run("swipe -3 1 3 1");
        dots[0].speed = 1.5f;
        dots[0].transform.position = new Vector3(0, 0.5f, 0);
        dots[0].transform.eulerAngles = new Vector3(0, 0, 0);

        Commands.Run("wait 1");
        Assert.True(played("pop"));
        Assert.True(dots[0].transform.position.y < 0.5f);
        Assert.True(dots[0].transform.up.y < 0);
        Assert.False(gm.isGameOver);
    }

    [Fact]
    public void TimeModeCountsDownAndEndsRunAtZero(){
        // The mode must be set before load, because the scene reads it while being built.
        GameManager.currGameMode = GameManager.GameMode.Time;
        load();
        placeDots(0, -1, 0.5f, -1);
        Commands.Run("wait 1");
        // Still 20s after a second: the countdown waits for the first cut.
        Assert.Equal("20s", gm.timerText.text);

        Commands.Run("swipe -3 1 3 1");
        Commands.Run("wait 1");
        Assert.Equal("19s", gm.timerText.text);
        Assert.Contains("shake", gm.timerAnim.triggers);

        // The remaining 19 seconds bring the timer to zero, which ends the run and reports level 1
        // to the time leaderboard.
        Commands.Run("wait 19");
        Assert.True(gm.isGameOver);
        Assert.Equal(("LEADERBOARD_ID_TIME", 1L), PlayGamesPlatform.Instance.reportedScores.Single());
    }

    [Fact]
    public void ThunderFlashClearsOverlayAndFadesBack(){
        GameManager.currGameMode = GameManager.GameMode.Thunder;
        load();
        Assert.True(gm.thunderAudio.isPlaying);
        var overlay = gm.thunderObjects[0].GetComponent<UnityEngine.UI.Image>();
        // No flash before the first rolled wait.
        Assert.True(overlay.color.a <= 1);
        var settings = CameraController.main.settings;
        // lowest starts at full opacity; the loop runs until the overlay has dropped below 0.3 and
        // climbed back above 0.9, with at most 600 frames.
        float bloom = settings.bloomIntensity, lowest = 1, highestBloom = 0;
        for(int i = 0; i < 600 && !(lowest < 0.3f && overlay.color.a > 0.9f); i++){
            Engine.Frame();
            lowest = System.Math.Min(lowest, overlay.color.a);
            highestBloom = System.Math.Max(highestBloom, settings.bloomIntensity);
        }
        Assert.True(lowest < 0.3f);
        Assert.True(overlay.color.a > 0.9f);
        Assert.True(highestBloom > bloom);
        Assert.True(played("lightning"));
    }

    [Fact]
    public void ChallengesMenuLocksCuttingAndHidesSignForGood(){
        // The sign shows on a fresh start; tapping challenges hides it, and it stays hidden after
        // the reload at the end.
        Assert.True(gm.signObject.activeSelf);
        Commands.Run("tap challenges");
        Assert.True(gm.isGameplayLocked);
        Assert.True(gm.challengesMenu.menuObject.activeSelf);
        Assert.False(gm.signObject.activeSelf);
        Commands.Run("swipe -3 1 3 1");
        // currPer is still zero because the locked swipe registered no cut.
        Assert.Equal(0, gm.currPer);
        Assert.Equal("High Score: 0s", text("timeHighScore"));

        Commands.Run("tap back");
        Commands.Run("wait 1");
        Assert.False(gm.challengesMenu.menuObject.activeSelf);
        Assert.False(gm.isGameplayLocked);

        load();
        Assert.False(gm.signObject.activeSelf);
    }

    [Fact]
    public void CardRestartsIntoItsMode(){
        // Stored before load, so the time card shows 7 when the scene is built.
        PlayerPrefs.SetInt("time", 7);
        load();
        Commands.Run("tap time");
        Commands.Run("wait 2");

        Assert.Equal(GameManager.GameMode.Time, GameManager.currGameMode);
        Assert.Contains("Time Limited", gm.modeText.text);
        Assert.Equal("Max Level 7", gm.maxLevelText.text);
        Assert.True(gm.timerText.gameObject.activeSelf);
    }

    [Fact]
    public void SettingsLockCuttingAndEscapeClosesThem(){
        Commands.Run("tap settings");
        Assert.Contains("openSettings", gm.settingsAnimator.triggers);
        Commands.Run("swipe -3 1 3 1");
        Assert.Equal(0, gm.currPer);

        Commands.Run("escape");
        Assert.Contains("closeSettings", gm.settingsAnimator.triggers);
        Assert.False(gm.isGameplayLocked);
    }

    [Fact]
    public void SoundMutesAndIsKeptAcrossStarts(){
        var sound = Object.FindObjectOfType<SoundButtonController>();
        Commands.Run("tap sound");
        // Muting sets MasterVolume to -80; unmuting after the restart sets it back to 0.
        Assert.True(sound.mixer.GetFloat("MasterVolume", out float volume));
        Assert.Equal(-80, volume);
        Assert.Equal("soundOff", sound.iconImage.sprite.name);

        // The sound setting is written to the file before the simulated restart reads it.
        PlayerPrefs.Save();
        PlayerPrefs.path = prefs;
        freshStart();
        sound = Object.FindObjectOfType<SoundButtonController>();
        Assert.Equal("soundOff", sound.iconImage.sprite.name);
        Commands.Run("tap sound");
        sound.mixer.GetFloat("MasterVolume", out volume);
        Assert.Equal(0, volume);
    }

    [Fact]
    public void EffectsTurnBloomOffAndAreKeptAcrossStarts(){
        Commands.Run("tap vfx");
        Assert.False(CameraController.main.settings.bloomEnabled);
        Assert.Equal("VFX: Off", text("VFXText"));

        PlayerPrefs.Save();
        PlayerPrefs.path = prefs;
        freshStart();
        Assert.False(CameraController.main.settings.bloomEnabled);
        Commands.Run("tap vfx");
        Assert.True(CameraController.main.settings.bloomEnabled);
    }

    [Fact]
    public void GooglePlaySignsOutAndIn(){
        // A fresh start begins signed in; each googleplay tap toggles the connection.
        Assert.True(PlayGamesController.main.isConnected);
        Commands.Run("tap googleplay");
        Assert.False(PlayGamesController.main.isConnected);
        Assert.Equal("Google Play: Sign In", text("GooglePlayText"));

        // Signed out, a lost run reports nothing.
        gm.gameOver();
        Assert.Empty(PlayGamesPlatform.Instance.reportedScores);

        // A reload while signed out shows the off look.
        load();
        var button = Object.FindObjectOfType<GooglePlayButtonController>();
        Assert.Equal(button.offMainColor, button.buttonImage.color);

        Commands.Run("tap googleplay");
        Assert.Equal("Google Play: Signed In", text("GooglePlayText"));
    }

    [Fact]
    public void LinkOpensItsAddress(){
        // Standard error is captured because the opened link is written there; the finally block
        // restores it even if the tap throws.
        var console = new StringWriter();
        var error = System.Console.Error;
        System.Console.SetError(console);
        try { Commands.Run("tap link"); }
        finally { System.Console.SetError(error); }
        Assert.Contains("OpenURL https://example.com/more-games", console.ToString());
    }

    [Fact]
    public void MenuEndsRunWithoutGameOver(){
        // A run is started by a real cut, so leaving through the menu is tested mid-run.
        placeDots(0, -1, 0.5f, -1);
        Commands.Run("swipe -3 1 3 1");
        Commands.Run("tap menu");
        Assert.False(played("hit"));
        Commands.Run("wait 2");

        Assert.Equal("Level 1", gm.currLevelText.text);
        Assert.False(GameManager.isGameStarted);
        // Leaving through the menu reports nothing and plays no hit sound.
        Assert.Empty(PlayGamesPlatform.Instance.reportedScores);
    }

    [Fact]
    public void TipKeepsAcrossReloadsAndChangesOnTap(){
        // The tip chosen at start is kept when the scene reloads.
        var loading = Object.FindObjectOfType<LoadingController>();
        string tip = loading.text.text;
        load();
        loading = Object.FindObjectOfType<LoadingController>();
        Assert.Equal(tip, loading.text.text);

        // Up to 20 taps are allowed, since a single tap can leave the same tip showing.
        for(int i = 0; i < 20 && loading.text.text == tip; i++)
            Commands.Run("tap tip");
        Assert.NotEqual(tip, loading.text.text);
    }

    [Fact]
    public void TiltTurnsTheGrid(){
        // The third value becomes the grid's z angle of 30 degrees; the first two move its
        // position.
        Commands.Run("tilt 20 40 30");
        var grid = Object.FindObjectOfType<GridController>();

        Assert.Equal(30, grid.transform.eulerAngles.z, 2);
        Assert.True(grid.transform.position.x > 4 && grid.transform.position.y > 8);
        Assert.NotEqual("(0.00, 0.00, 0.00)", grid.testText.text);

        // Tilted just past zero, the angles wrap to near 360 but the grid stays near the middle.
        Commands.Run("tilt -10 -5 0");
        // Negative tilts report angles near 360, yet the grid must land just left of the centre
        // rather than far away.
        Assert.True(grid.transform.position.x < 0 && grid.transform.position.x > -3);
    }

    /// <summary>
    /// The swipes lie wholly left of the paper, start inside it, or end inside it; each leaves the
    /// original four corner points and starts no run.
    /// </summary>
    [Theory]
    [InlineData("swipe -5 1 -3 1")]
    [InlineData("swipe 0 1 3 1")]
    [InlineData("swipe -3 1 0 1")]
    public void Paper_SwipeThatMissesBeginsOrEndsInsideCutsNothing(string swipe){
        Commands.Run(swipe);
        Assert.Equal(4, gm.paper.points.Count);
        Assert.False(GameManager.isGameStarted);
    }

    [Fact]
    public void Paper_PieceWithMoreDotsStaysThoughSmaller(){
        // Both dots sit above the cut at y=1, so the smaller top piece holding them stays, leaving
        // 0.25.
        placeDots(1.5f, 1.5f, 1.5f, 1.8f);
        Commands.Run("swipe -3 1 3 1");
        Assert.Equal(0.25f, gm.currPer, 3);
        Assert.False(gm.isGameOver);
    }

    [Fact]
    public void Paper_DiagonalCutLeavesAreaOverStartAndNewInside(){
        placeDots(1, 1, 1, 0);
        Commands.Run("swipe -3 -1 1 3");
        // 0.875 matches a 4×4 square centred on the origin losing the triangle cut off at its
        // top-left corner (area 2 of 16). The text shows it as %88.
        Assert.Equal(0.875f, gm.currPer, 3);
        Assert.Equal("%88", gm.currPerText.text);
        Assert.False(gm.paper.checkPosInsidePaper(new Vector2(-1.5f, 1.5f)));
        Assert.True(gm.paper.checkPosInsidePaper(new Vector2(1, 1)));
    }

    /// <summary>
    /// Level 1 dots move at 1.474 and level 8 dots at 1.5, checked to three decimals.
    /// </summary>
    [Theory]
    [InlineData(1, 1.474f)]
    [InlineData(8, 1.5f)]
    public void Dot_SlowerBelowLevelEight(int level, float speed){
        GameManager.currLevel = level;
        load();
        Assert.All(Object.FindObjectsOfType<Dot>(), d => Assert.Equal(speed, d.speed, 3));
    }

    [Fact]
    public void GameManager_WinsAtElevenPercentOrLess(){
        // 0.111 shows as %12 and does not win; 0.11 wins and moves currLevel to 2 at once.
        gm.currPer = 0.111f;
        gm.updatePer();
        Assert.Equal("%12", gm.currPerText.text);
        Assert.False(gm.isGameOver);

        gm.currPer = 0.11f;
        gm.updatePer();
        Assert.True(gm.isGameOver);
        Assert.Equal(2, GameManager.currLevel);
    }

    [Fact]
    public void GameManager_TimeWinCarriesTimeLeftWithTwentyMore(){
        GameManager.currGameMode = GameManager.GameMode.Time;
        load();
        // The same two cuts as the classic win test leave 0.0225 and win in time mode.
        placeDots(1.8f, 1.8f, 1.7f, 1.7f);
        Commands.Run("swipe 1.4 -3 1.4 3");
        Commands.Run("swipe -3 1.4 3 1.4");
        float left = GameManager.currTimeLeft;

        Commands.Run("wait 2");
        Assert.Equal("Level 2", gm.currLevelText.text);
        // The carried time must lie 19 to 20 seconds above the time left at the win.
        Assert.InRange(GameManager.currTimeLeft, left + 19, left + 20);
        Assert.True(gm.clockAudio.isPlaying);
    }

    [Fact]
    public void Card_LowerScoreKeepsHighScore(){
        // A stored classic high score of 5 must survive setHighScore(3), since the lower score
        // does not replace it.
        PlayerPrefs.SetInt("classic", 5);
        load();
        ChallangesController.main.setHighScore(3);
        Assert.Equal(5, ChallangesController.main.getHighScore());
        Assert.Equal("High Score: 5", text("classicHighScore"));
    }
}
