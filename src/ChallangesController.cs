/*
 * Manages the challenges menu panel and tracks the card that matches the current game mode.
 * GameManager calls UpdateModeCard while it checks the mode, and the high score getter and setter
 * then go to that card, so they need UpdateModeCard to have run first. openMenu and closeMenu
 * slide the panel vertically with DOTween and toggle its GameObject. GameManager reads the open
 * flag to lock gameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallangesController : MonoBehaviour
{
    public bool isChallangesMenuOpen;

    [Space]
    public Card currModeCard;
    public Card[] cards;

    public float cardsOffset = 1000f;

    public Image backgroundImage;
    public RectTransform backgroundTransform;

    float startPos;
    float defCardPos;

    float memCurrCard;

    public static ChallangesController main;

    public int currCard;
    public RectTransform challangesMenu;

    public RectTransform cardsParent;

    public RectTransform challengesMenu;
    public GameObject menuObject;

    void Awake(){
        main = this;
    }

    void Start(){
       
    }

    public void UpdateModeCard(GameManager.GameMode mode){
        switch (mode)
        {
            case GameManager.GameMode.Classic:
                // The cards array is read as classic, time, thunder in that order; an unknown mode
                // logs an error and falls back to the first card.
                currModeCard = cards[0];
                break;
            case GameManager.GameMode.Time:
                currModeCard = cards[1];
                break;
            case GameManager.GameMode.Thunder:
                currModeCard = cards[2];
                break;

            default:
                Debug.LogError("Something went wrong here!");
                currModeCard = cards[0];
                break;
        }
    }

    public void setHighScore(int newScore){
        currModeCard.SetHighScore(newScore);
    }

    public int getHighScore(){
        return currModeCard.highScore;
    }
    
    void Update()
    {
        if(!GameManager.main.isGameplayLocked){
            return;
        }

        
    }

    public void closeMenu(){
        isChallangesMenuOpen = false;
        challengesMenu.DOMoveY(-Screen.height/2, 1).SetEase(Ease.OutQuart).OnComplete(disableMenu);
    }

    public void openMenu(){
        isChallangesMenuOpen = true;

        // Killing running tweens first stops a pending close from completing and calling
        // disableMenu after the menu is open.
        challengesMenu.DOKill();

        challengesMenu.DOMoveY(Screen.height/2, 0.6f).SetEase(Ease.OutQuart);

        enableMenu();

        // When the sign is showing, the first open saves the menu as seen, so GameManager's Start
        // stops showing the sign.
        if(GameManager.main.signObject.activeInHierarchy){
            SaveSystem.SetInt("isChallangesOpened", 1);
            GameManager.main.signObject.SetActive(false);
        }
    }
    
    public void enableMenu(){
        menuObject.SetActive(true);
    }

    public void disableMenu(){
        menuObject.SetActive(false);
    }

}
