/*
 * Runs one round of the game and the menus around it. Static fields carry the level, mode, started
 * flag and remaining time across scene reloads. Start spawns level + 1 dots, opens the camera,
 * applies the current mode and picks the menu animation. Update derives the gameplay lock, counts
 * down in time mode and moves the blade trail to the pointer. A round ends through win or
 * gameOver, both guarded by isGameOver; each waits a second, zooms the camera out, waits another
 * second and reloads scene 0, whose Start then reads the changed statics.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public bool isGameOver;
    public bool isPauseMenuOpen;

    [Header("Score")]
    public static int currLevel = 1;

    public bool isGameplayLocked;

    /// <summary>
    /// Static partner of gameStarted: after a win it is still true, so the next scene's Start opens
    /// gameplay at once instead of the menu.
    /// </summary>
    public static bool isGameStarted;
    public bool gameStarted;

    bool isModeHasLogo;
    string modeString;

    /// <summary>
    /// Static so time left carries into the next level, where checkGameMode adds 20.
    /// </summary>
    public static float currTimeLeft;

    public float currPer;
    public float currScore;

    public static GameMode currGameMode;
    [System.Serializable]
    public enum GameMode{
        Classic,
        Time,
        Thunder
    }

    [Header("Other")]
    public TrailRenderer bladeTrail;
    public GameObject[] thunderObjects;

    public AudioSource thunderAudio;
    public AudioSource clockAudio;

    public Text currLevelText;
    public Text maxLevelText;

    

    [Space]
    public Text currScoreText;
    public Text currPerText;

    [Space]
    public ParticleSystem confettiParticle;

    public Paper paper;
    public GameObject dotPrefab;
    public Transform dotHolder;

    public ChallangesController challengesMenu;

    [Space]
    [Header("UI")]

    bool isSettingsOpen;

    public GameObject handGestureObject;
    public GameObject signObject;
    public Animator settingsAnimator;

    public Animator timerAnim;
    public Animator perTextAnim;

    public Animator canvasNoBloomAnim;
    public Animator canvasAnim;

    public RectTransform challangesMenu;

    public Text modeText;
    
    public RectTransform perTextTransform;

    public Text timerText;

    Camera cam;

    public static GameManager main;

    int memTimeLeft;

    bool isJustClosingMenu;

    public List<Dot> dots = new List<Dot>();

    void Awake(){
        main = this;
        Application.targetFrameRate = 60;


        // A zero level is raised to 1, so dot counts and speed cuts start from the first level.
        if(currLevel == 0)
            currLevel = 1;
    }

    void Start()
    {
        cam = Camera.main;
        // Level 1 spawns two dots, level 5 spawns six.
        spawnRandomDots(currLevel + 1);
        CameraController.main.openCamera();
        
        checkGameMode();
        currLevelText.text = "Level " + currLevel.ToString();
        maxLevelText.text = "Max Level " + ChallangesController.main.getHighScore();

        //gameplay, menu opens
        if(isGameStarted){
            canvasAnim.SetTrigger("OpenGameplay");
            handGestureObject.SetActive(false);

        }else{ //fresh start
            //open the proper menu
            if(isModeHasLogo){
                canvasNoBloomAnim.SetTrigger("OpenLogo");
            }
            
            canvasAnim.SetTrigger("OpenMenu");
        }

        // The sign shows until openMenu saves "isChallangesOpened" as 1, and never mid-run.
        if(SaveSystem.GetInt("isChallangesOpened") == 0 && !isGameStarted){
            signObject.SetActive(true);
        }
    }

    //start the settings
    public void openSettings(){
        if(isSettingsOpen)
            return;

        isSettingsOpen = true;
        settingsAnimator.SetTrigger("openSettings");
    }

    public void closeSettings(){
        if(!isSettingsOpen)
            return;
        isSettingsOpen = false;
        settingsAnimator.SetTrigger("closeSettings");
    }

    public void setThunderObjects(bool enabled){
        foreach (var item in thunderObjects)
        {
            item.SetActive(enabled);
        }
    }

    void checkGameMode(){
        switch (currGameMode)
        {
            case GameMode.Classic:
                isModeHasLogo = true;
                break;

            case GameMode.Time:
                modeString = "Mode\n<Color=Magenta>Time Limited</Color>";
                isModeHasLogo = false;
                // A fresh run starts at 20 seconds; each later level adds 20 to what is left, so 7
                // seconds left becomes 27.
                if(!isGameStarted){
                    currTimeLeft = 20;
                }else{
                    currTimeLeft += 20;
                    clockAudio.Play();
                }
                timerText.gameObject.SetActive(true);
                perTextTransform.DOAnchorPosX(-170, 0.6f);
                break;

            case GameMode.Thunder:
                thunderAudio.Play();

                modeString = "Mode\n<Color=Gray>Thunder</Color>";
                isModeHasLogo = false;

                setThunderObjects(true);
                break;

            default:
                break;
        }

        // Classic shows the logo instead of the mode text; Time and Thunder show their modeString.
        modeText.gameObject.SetActive(!isModeHasLogo);
        modeText.text = modeString;

        // This picks the card the high score calls use, so Start runs checkGameMode before it
        // reads the max level.
        ChallangesController.main.UpdateModeCard(currGameMode);
    }

    public void ChangeGameModeByName(string modeName){
        challengesMenu.closeMenu();
        // The reload that restartGame schedules comes two seconds later, so the new mode is set
        // before the next Start reads it; an unknown name leaves the mode as it was.
        restartGame();
        switch (modeName)
        {
            case "classic":
                changeGameMode(GameMode.Classic);
                break;
            case "time":
                changeGameMode(GameMode.Time);
                break;
            case "thunder":
                changeGameMode(GameMode.Thunder);
                break;
        }
    }

    public void changeGameMode(GameMode mode){
        currGameMode = mode;
    }

    //player has started the game
    public void gameStarting(){
        isGameStarted = true;
        gameStarted = true;
        if(signObject.activeInHierarchy)
            signObject.GetComponent<Animator>().SetTrigger("close");

        //close the menu
        canvasAnim.SetTrigger("CloseMenu");

        //close the logo
        if(isModeHasLogo){
            canvasNoBloomAnim.SetTrigger("CloseLogo");
        }

        //close the tutorial
        handGestureObject.SetActive(false);

        if(currGameMode == GameMode.Time){
            clockAudio.Play();
        }
            
    }


    void Update()
    {
        // A finished round or any open overlay locks input; ChallangesController also reads this
        // flag.
        isGameplayLocked = isGameOver || isSettingsOpen || challengesMenu.isChallangesMenuOpen || isPauseMenuOpen;

        if(Input.GetKeyDown(KeyCode.Escape) && isSettingsOpen){
            closeSettings();
        }

        //update data in time mode
        if(currGameMode == GameMode.Time && !isGameOver){

            // Time runs down only after the player starts, so the menu shows the full count.
            if(isGameStarted)
                currTimeLeft -= Time.deltaTime;

            // Rounding up shows 4.2 seconds as 5, so 0 appears only when time is gone.
            int ceiledTimer = Mathf.CeilToInt(currTimeLeft);


            //if it is a new counting num
            if(ceiledTimer != memTimeLeft){
                timerAnim.SetTrigger("shake");
            }

            if(currTimeLeft <= 0){
                //player lose
                if(isGameOver){
                    return;
                }else{
                    timerAnim.SetTrigger("gameover");
                    // Clamping to zero keeps the timer text at 0 after the loss.
                    currTimeLeft = 0;
                    gameOver();
                }
            }else if(currTimeLeft <= 5){
                //last 5 secs

                print("Close");
            }

            //set timer text
            timerText.text = ceiledTimer.ToString() + "s";

            memTimeLeft = ceiledTimer;
        }

        //note: gameplay means game is not gameover and not paused

        //if player is currently staying at the game (not ui)
        if(Input.GetKey(KeyCode.Mouse0) && !isGameOver && !isGameplayLocked){
            Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
            pos.z = -0.1f;
            bladeTrail.transform.position = pos;
            
        }

        // Clearing on press and again at frame end stops the trail drawing a streak from the last
        // release point to the new press.
        if(Input.GetKeyDown(KeyCode.Mouse0)){
            bladeTrail.Clear();
            StartCoroutine(clearTrail());
        }
    }

    public void OpenChallangesMenu(){
        challangesMenu.DOAnchorPosY(900, 0.35f).SetEase(Ease.OutQuart);
    }

    public void CloseChallangesMenu(){
        challangesMenu.DOAnchorPosY(0, 0.35f).SetEase(Ease.OutQuart);
    }

    public void spawnRandomDots(int count){
        //the x and y range of the dot spawn poss
        float size = paper.size - 0.1f;

        //for each spawn one dot
        for(int i = 0; i<count; i++){
            //the random pos of it
            Vector2 pos = new Vector2(Random.Range(-size, size), Random.Range(-size, size));


            //the dot spawns with this rot value 
            spawnDot(pos, Random.Range(0, 360));
        }
    }

    public void spawnDot(Vector2 pos, float rot){
        //spawn the dot object
        Instantiate(dotPrefab, pos, Quaternion.Euler(0,0,rot), dotHolder);
    }

    IEnumerator clearTrail(){
        yield return new WaitForEndOfFrame();
        bladeTrail.Clear();
    }

    public void findDots(){
        //finds all dots in the scene to calc the stuff
        dots = FindObjectsOfType<Dot>().ToList();
    }

    //in here the black per is updated, also checks if player won
    public void updatePer(){
        // Shown as a whole percent rounded up, so 0.423 shows %43; at 0.11 or below the round is
        // won.
        int currPerCeiled = Mathf.CeilToInt(currPer * 100);

        currPerText.text = "%" + currPerCeiled;

        if(currPer <= 0.11f){
            win();
        }
    }

    public void shakePerText(){
        perTextAnim.SetTrigger("Shake");
    }

    //in here player is wins with happy sounds :)
    public void win(){
        if(isGameOver)
            return;

        AudioManager.main.Play("win");

        //player's score has increased by 1 so update the stuff. isGameOver true to don't spam this thing
        isGameOver = true;
        currLevel++;

        //save it as a highscore of the current mode
        ChallangesController.main.setHighScore(currLevel);

        //confetti!
        confettiParticle.Play();

        if(currGameMode == GameMode.Time){
            timerAnim.SetTrigger("win");
            timerText.text = "+" + timerText.text;
        }

        StartCoroutine(winEnum());
    }

    //player lost
    public void gameOver(){
        if(isGameOver)
            return;

        //plays enemy hit noise
        AudioManager.main.Play("hit");

        //isGameOver true to don't spam this thing
        isGameOver = true;

        //red stuff
        CameraController.main.red();

        //firstly apply the score to the leaderboard
        switch (currGameMode)
        {
            case GameMode.Classic:
                PlayGamesController.AddScoreToLeaderboard("LEADERBOARD_ID_CLASSIC", currLevel);
                break;
            case GameMode.Thunder:
                PlayGamesController.AddScoreToLeaderboard("LEADERBOARD_ID_THUNDER", currLevel);
                break;
            
            case GameMode.Time:
                PlayGamesController.AddScoreToLeaderboard("LEADERBOARD_ID_TIME", currLevel);
                break;

            default:
                PlayGamesController.AddScoreToLeaderboard("LEADERBOARD_ID_CLASSIC", currLevel);
                break;
        }
        
        if(currGameMode == GameMode.Time){
            clockAudio.Stop();
        }

        restartGame();
    }

    public void OnReturnToMenuButtonClicked(){
        // Setting isGameOver first makes restartGame skip the JustCloseMenu branch, so the later
        // zoom-out also plays CloseGameplay.
        isGameOver = true;
        restartGame();
    }

    public void restartGame(){
        isJustClosingMenu = false;

        //if the game is not over yet the player is clicking menu button
        if(!isGameOver){
            isJustClosingMenu = true;
            canvasAnim.SetTrigger("JustCloseMenu");
            if(isModeHasLogo){
                canvasNoBloomAnim.SetTrigger("CloseLogo");
            }
        }
        
        print("restarting the game");
        isGameOver = true;

        isGameStarted = false;

        // Only the second thunder object is switched off here, so the array needs at least two
        // entries.
        thunderObjects[1].SetActive(false);

        currLevel = 1;
        // LoadingController keeps its text index static, so the text picked here is the one the
        // reloaded scene shows.
        FindObjectOfType<LoadingController>().setRandomText();

        StartCoroutine(gameOverEnum());
    }

    public void zoomOutCamera(){
        CameraController.main.closeCamera();

        if(!isJustClosingMenu){
            canvasAnim.SetTrigger("CloseGameplay");
        }
    }

    /// <summary>
    /// winEnum and gameOverEnum run the same two-second sequence; they differ only in which path
    /// starts them.
    /// </summary>
    IEnumerator winEnum()
    {
        yield return new WaitForSeconds(1);

        zoomOutCamera();

        yield return new WaitForSeconds(1);

        reloadLevel();
    }

    IEnumerator gameOverEnum()
    {
        yield return new WaitForSeconds(1);

        zoomOutCamera();

        yield return new WaitForSeconds(1);

        reloadLevel();
    }

    public void reloadLevel(){
        // The whole scene reloads, so only static fields and saved data carry over.
        SceneManager.LoadScene(0);
    }
}
