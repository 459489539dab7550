using GooglePlayGames;
using UnityEngine;

public class PlayGamesController : MonoBehaviour
{
    public static PlayGamesController main;

    /// <summary>
    /// Static, so the game signs in only when it first starts and not on every reload.
    /// </summary>
    public static bool isSignInTried;

    public bool isConnected{
        get{ return PlayGamesPlatform.Instance.IsAuthenticated(); }
    }

    void Awake(){
        main = this;
    }

    void Start(){
        if(!isSignInTried){
            isSignInTried = true;
            signIn();
        }
    }

    public void ButtonClicked(){
        if(isConnected){
            PlayGamesPlatform.Instance.SignOut();
        }else{
            signIn();
        }
    }

    void signIn(){
        PlayGamesPlatform.Instance.Authenticate(success => print("Google Play sign in: " + success));
    }

    public static void AddScoreToLeaderboard(string leaderboardId, long score){
        // Scores are only reported while signed in.
        if(PlayGamesPlatform.Instance.IsAuthenticated()){
            PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, success => print("Score reported: " + success));
        }
    }
}
