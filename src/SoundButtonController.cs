/*
 * Toggles game audio from a UI button and remembers the choice in PlayerPrefs under "sound". Start
 * records the button's scene colors as the on look, loads the saved flag (writing 1 when it is
 * absent) and applies it, and each click flips currStatus and reapplies it. changeStatus saves the
 * flag, sets the mixer's exposed "MasterVolume" parameter to 0 or -80 dB, and swaps the button
 * color, shadow color and icon sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Audio;

public class SoundButtonController : MonoBehaviour
{
    [Space]
    public AudioMixer mixer;
    [Space]
    public Sprite onSprite;
    public Sprite offSprite;
    public Color offMainColor;
    public Color offShadowColor;

    private Color onMainColor;
    private Color onShadowColor;

    [Space]
    public Shadow buttonShadow;
    public Image buttonImage;
    public Image iconImage;
 
    public bool currStatus = true;

    // Start is called before the first frame update
    void Start()
    {
        // Captured before changeStatus runs, since applying the off state would overwrite the only
        // copy of these colors.
        onMainColor = buttonImage.color;
        onShadowColor = buttonShadow.effectColor;

        if (!PlayerPrefs.HasKey("sound"))
            PlayerPrefs.SetInt("sound", 1);
        currStatus = PlayerPrefs.GetInt("sound") == 1;
        changeStatus(currStatus);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClicked()
    {
        currStatus = !currStatus;
        changeStatus(currStatus);
    }

    public void changeStatus(bool isOn)
    {
        if(isOn)
        {
            PlayerPrefs.SetInt("sound", 1);

            mixer.SetFloat("MasterVolume", 0f);

            buttonImage.color = onMainColor;
            buttonShadow.effectColor = onShadowColor;
            iconImage.sprite = onSprite;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);

            mixer.SetFloat("MasterVolume", -80f);

            buttonImage.color = offMainColor;
            buttonShadow.effectColor = offShadowColor;
            iconImage.sprite = offSprite;
        }
    }
}
