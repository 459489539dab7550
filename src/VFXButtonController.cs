/*
 * Toggles bloom from a UI button and remembers the choice in PlayerPrefs under "vfx". Start
 * records the button's scene colors as the on look, loads the saved flag (writing 1 when it is
 * absent) and applies it, and each click flips currStatus and reapplies it. changeStatus saves the
 * flag, passes it to CameraController.main.setBloom, and swaps the button color, shadow color and
 * label text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VFXButtonController : MonoBehaviour
{
    [Space]
    public string onString;
    public string offString;
    public Color offMainColor;
    public Color offShadowColor;

    private Color onMainColor;
    private Color onShadowColor;

    [Space]
    public Shadow buttonShadow;
    public Image buttonImage;
    public Text buttonText;
 
    public bool currStatus = true;

    // Start is called before the first frame update
    void Start()
    {
        onMainColor = buttonImage.color;
        onShadowColor = buttonShadow.effectColor;

        if (!PlayerPrefs.HasKey("vfx"))
            PlayerPrefs.SetInt("vfx", 1);
        // Any stored value other than 1 is read as off.
        currStatus = PlayerPrefs.GetInt("vfx") == 1;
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
            PlayerPrefs.SetInt("vfx", 1);

            CameraController.main.setBloom(true);

            buttonImage.color = onMainColor;
            buttonShadow.effectColor = onShadowColor;
            buttonText.text = onString;
        }
        else
        {
            PlayerPrefs.SetInt("vfx", 0);

            CameraController.main.setBloom(false);

            buttonImage.color = offMainColor;
            buttonShadow.effectColor = offShadowColor;
            buttonText.text = offString;
        }
    }
}
