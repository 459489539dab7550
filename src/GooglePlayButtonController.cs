/*
 * Keeps a button's colours and label in step with PlayGamesController's connection state. Start
 * stores the button's initial look as the on colours. Update compares the last seen state with
 * controller.isConnected and repaints only when they differ. Clicks are passed to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayButtonController : MonoBehaviour
{
    public UnityEngine.Audio.AudioMixer mixer;

    [Space]
    public string onString;
    public string offString;

    public Color offMainColor;
    public Color offShadowColor;

    Color onMainColor;
    Color onShadowColor;

    [Space]
    public Shadow buttonShadow;
    public Image buttonImage;
    public Text buttonText;

    PlayGamesController controller;

    bool memStatus;

    void Start()
    {
        controller = PlayGamesController.main;
        onMainColor = buttonImage.color;
        onShadowColor = buttonShadow.effectColor;
        // Shows the look of memStatus, so a start while not connected shows the off look.
        changeStatus(memStatus);
    }

    void Update()
    {
        if(memStatus != controller.isConnected){
            changeStatus(controller.isConnected);
        }

        // memStatus is set after the comparison, so each change is handled in one frame.
        memStatus = controller.isConnected;
        
    }

    public void OnClicked(){
        controller.ButtonClicked();
    }

    public void changeStatus(bool isOn){
        if(isOn){
            buttonImage.color = onMainColor;
            buttonShadow.effectColor = onShadowColor;

            buttonText.text = onString;
        }else{
            buttonImage.color = offMainColor;
            buttonShadow.effectColor = offShadowColor;

            buttonText.text = offString;
        }
    }
}
