/*
 * Shows a loading text picked at random; the index is static, so it persists across scene reloads
 * until setRandomText picks again.
 */
using UnityEngine;
using TMPro;

public class LoadingController : MonoBehaviour
{
    public string[] randomTexts;
    public TextMeshPro text;

    public static int currText = -1;

    void Start()
    {
        if(currText == -1)
            currText = Random.Range(0, randomTexts.Length);

        text.text = randomTexts[currText];
    }

    //for ui
    public void setRandomText(){
        currText = Random.Range(0, randomTexts.Length);
        
        text.text = randomTexts[currText];
    }

    
    void Update()
    {
        
    }
}
