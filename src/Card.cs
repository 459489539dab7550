/*
 * Holds one game mode's card and keeps its high score in SaveSystem under the card's name field.
 * Awake loads the stored score or creates a zero entry. SetHighScore writes to disk only when a
 * higher score arrives, and both methods refresh the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public new string name;
    public int highScore;
    public Color mainColor;
    public Text[] coloredTexts;
    public Image[] coloredImages;
    public Text highScoreText;

    void Awake(){
        if(SaveSystem.HasKey(name)){
            highScore = SaveSystem.GetInt(name);
        }else{
            SaveSystem.SetInt(name, 0);
            highScore = 0;
        }
        UpdateHighScore();
    }

    public void SetHighScore(int score){
        if(score > highScore){
            highScore = score;
            SaveSystem.SetInt(name, score);
            SaveSystem.SaveToDisk();
        }
        UpdateHighScore();
    }

    public void OpenThisCardMode(){
        print(name + " is opening");
        GameManager.main.ChangeGameModeByName(name);
    }

    void UpdateHighScore(){
        // The time mode's score is shown with a seconds suffix.
        if(name == "time"){
            highScoreText.text = "High Score: " + highScore.ToString() + "s";
        }else{
            highScoreText.text = "High Score: " + highScore.ToString();
        }
    }


    void Update()
    {
        
    }
}
