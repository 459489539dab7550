/*
 * Builds scene 0 in code: it creates each object the scripts read, gives it components, and wires
 * it to the controllers that use it. Program registers Build as scene 0's builder, and
 * Engine.Frame calls it while a load is pending. Waking is held off during that call, so every
 * field set here is in place before any Awake runs, and Start follows in the same frame. The add
 * helper makes a named scene object, optionally parented, holding one component, and buttonImage
 * and buttonShadow give a settings button its on colours.
 */
using System.Linq;
using EZCameraShake;
using SleekRender;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Scene 0 as the Unity scene would hold it, built in code: only what the scripts read, with blank
/// placeholders for art and sound.
/// </summary>
public static class Scene0
{
    // An asset, so it outlives the scene.
    static AudioMixer mixer = new AudioMixer();

    /// <summary>
    /// buttonImage and buttonShadow give every settings button the on pair at build; the off pair
    /// is only handed to the controllers through their fields.
    /// </summary>
    static Color onColor = new Color(1, 0.8f, 0.2f);
    static Color onShadowColor = new Color(0.6f, 0.4f, 0);
    static Color offColor = new Color(0.5f, 0.5f, 0.5f);
    static Color offShadowColor = new Color(0.2f, 0.2f, 0.2f);

    /// <summary>
    /// The object joins Engine.scene, so FindObjectOfType and the frame loop see it. A null parent
    /// leaves it at the root, and a child of an inactive object counts as inactive too. Asking for
    /// a Transform type such as RectTransform replaces the object's own Transform.
    /// </summary>
    static T add<T>(string name, Transform parent = null) where T : Component, new(){
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    static Image buttonImage(Component button){
        Image image = button.gameObject.AddComponent<Image>();
        image.color = onColor;
        return image;
    }

    static Shadow buttonShadow(Component button){
        Shadow shadow = button.gameObject.AddComponent<Shadow>();
        shadow.effectColor = onShadowColor;
        return shadow;
    }

    public static void Build(){
        Camera cam = add<Camera>("Main Camera");
        // With the 1080 by 1920 screen, the view reaches 4.1 up and down from centre and 4.1 ×
        // 0.5625 ≈ 2.31 to each side, so the 4-wide starting paper fits across.
        cam.orthographicSize = 4.1f;
        // x and y at 0 put the screen centre, (540, 960), on the world origin. The z of -10 makes
        // swipe's screen points carry z 10, which ScreenToWorldPoint maps back to z 0.
        cam.transform.position = new Vector3(0, 0, -10);
        CameraController cameraController = cam.gameObject.AddComponent<CameraController>();
        cameraController.orthographicOffset = 0.5f;
        cameraController.postScript = cam.gameObject.AddComponent<SleekRenderPostProcess>();
        cameraController.settings = new SleekRenderSettings{ bloomEnabled = true, bloomIntensity = 1 };
        cameraController.bloomAmount = 2;
        cameraController.shockTime = 0.5f;
        cameraController.redAlpha = 120;
        cameraController.redAlphaSpeed = 120;
        cam.gameObject.AddComponent<CameraShaker>();

        AudioManager audio = add<AudioManager>("AudioManager");
        // AudioManager.Play looks sounds up by object name, so these strings are the names callers
        // must pass; each source is a child of the manager's object.
        audio.sounds = new[]{ "whooshEnter", "whooshExit", "pop", "win", "hit", "lightning" }.Select(n => add<AudioSource>(n, audio.transform)).ToArray();
        add<PlayGamesController>("PlayGamesController");

        Paper paper = add<Paper>("Paper");
        // In Start, Paper builds a square from (-2, -2) to (2, 2), area 16, and reads the
        // MeshFilter and EdgeCollider2D added next from its own object.
        paper.size = 2;
        paper.gameObject.tag = "Paper";
        paper.gameObject.AddComponent<MeshFilter>();
        paper.gameObject.AddComponent<EdgeCollider2D>();

        CuttedPaper cuttedPaper = add<CuttedPaper>("CuttedPaper");
        cuttedPaper.fallSpeedAcc = 10;
        cuttedPaper.visual = new GameObject("CuttedPaperVisual");
        cuttedPaper.visual.transform.parent = cuttedPaper.transform;
        cuttedPaper.lineRen = cuttedPaper.visual.AddComponent<LineRenderer>();
        cuttedPaper.meshFilter = cuttedPaper.visual.AddComponent<MeshFilter>();

        ChallangesController challenges = add<ChallangesController>("Challenges");
        challenges.challengesMenu = add<RectTransform>("ChallengesMenu");
        challenges.menuObject = new GameObject("ChallengesBackground");
        challenges.menuObject.SetActive(false);
        // Program's tap command finds a card by object name, so "tap time" opens that mode; the
        // cards sit under challengesMenu, each with its high-score text as a child.
        challenges.cards = new[]{ "classic", "time", "thunder" }.Select(n => {
            Card card = add<Card>(n, challenges.challengesMenu);
            card.name = n;
            card.highScoreText = add<Text>(n + "HighScore", card.transform);
            return card;
        }).ToArray();

        GameManager gm = add<GameManager>("GameManager");
        gm.bladeTrail = add<TrailRenderer>("BladeTrail");
        Image overlay = add<Image>("ThunderOverlay");
        overlay.color = new Color(0, 0, 0, 1);
        ThunderController thunder = overlay.gameObject.AddComponent<ThunderController>();
        thunder.blackImage = overlay;
        thunder.maxLightningTime = 4;
        thunder.maxLightningLength = 2;
        gm.thunderObjects = new[]{ overlay.gameObject, new GameObject("Rain") };
        gm.setThunderObjects(false);
        gm.thunderAudio = add<AudioSource>("ThunderAudio");
        gm.clockAudio = add<AudioSource>("ClockAudio");
        gm.currLevelText = add<Text>("LevelText");
        gm.maxLevelText = add<Text>("MaxLevelText");
        gm.currPerText = add<Text>("PercentageText");
        gm.currPerText.text = "%100";
        // This replaces the text object's plain Transform, so the object's transform is now this
        // RectTransform.
        gm.perTextTransform = gm.currPerText.gameObject.AddComponent<RectTransform>();
        gm.perTextAnim = gm.currPerText.gameObject.AddComponent<Animator>();
        gm.modeText = add<Text>("ModeText");
        gm.timerText = add<Text>("TimerText");
        gm.timerAnim = gm.timerText.gameObject.AddComponent<Animator>();
        // An inactive object is left out of Program's screen print until something activates it.
        gm.timerText.gameObject.SetActive(false);
        gm.confettiParticle = add<ParticleSystem>("Confetti");
        gm.paper = paper;
        // This template is kept out of Engine.scene, so the frame loop and FindObjectsOfType never
        // see it. Only Instantiate copies join the scene and run as dots, and each copy starts
        // with this speed of 1.5.
        gm.dotPrefab = new GameObject("Dot", false);
        gm.dotPrefab.AddComponent<Dot>().speed = 1.5f;
        gm.dotPrefab.AddComponent<Rigidbody2D>();
        gm.dotHolder = new GameObject("Dots").transform;
        gm.challengesMenu = challenges;
        gm.handGestureObject = new GameObject("HandHint");
        gm.signObject = add<Animator>("ChallengesSign").gameObject;
        gm.signObject.SetActive(false);
        gm.settingsAnimator = add<Animator>("SettingsPanel");
        gm.canvasNoBloomAnim = add<Animator>("CanvasNoBloom");
        gm.canvasAnim = add<Animator>("Canvas");
        gm.challangesMenu = add<RectTransform>("OldChallengesMenu");

        LoadingController loading = add<LoadingController>("Loading");
        loading.text = loading.gameObject.AddComponent<TextMeshPro>();
        loading.randomTexts = new[]{ "Cut away the side without dots", "Fewer dots, bigger cuts", "Watch where the dots head", "11% or less wins the level" };

        SoundButtonController sound = add<SoundButtonController>("SoundButton");
        sound.mixer = mixer;
        sound.onSprite = new Sprite{ name = "soundOn" };
        sound.offSprite = new Sprite{ name = "soundOff" };
        sound.offMainColor = offColor;
        sound.offShadowColor = offShadowColor;
        sound.buttonShadow = buttonShadow(sound);
        sound.buttonImage = buttonImage(sound);
        sound.iconImage = add<Image>("SoundIcon", sound.transform);

        VFXButtonController vfx = add<VFXButtonController>("VFXButton");
        vfx.onString = "VFX: On";
        vfx.offString = "VFX: Off";
        vfx.offMainColor = offColor;
        vfx.offShadowColor = offShadowColor;
        vfx.buttonShadow = buttonShadow(vfx);
        vfx.buttonImage = buttonImage(vfx);
        vfx.buttonText = add<Text>("VFXText", vfx.transform);

        GooglePlayButtonController googlePlay = add<GooglePlayButtonController>("GooglePlayButton");
        googlePlay.mixer = mixer;
        googlePlay.onString = "Google Play: Signed In";
        googlePlay.offString = "Google Play: Sign In";
        googlePlay.offMainColor = offColor;
        googlePlay.offShadowColor = offShadowColor;
        googlePlay.buttonShadow = buttonShadow(googlePlay);
        googlePlay.buttonImage = buttonImage(googlePlay);
        googlePlay.buttonText = add<Text>("GooglePlayText", googlePlay.transform);
        googlePlay.buttonText.text = googlePlay.offString;

        add<LinkButtonController>("LinkButton").link = "https://example.com/more-games";

        GridController grid = add<GridController>("Grid");
        grid.testText = add<Text>("GridText");
    }
}
