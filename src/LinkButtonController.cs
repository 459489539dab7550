/*
 * Opens the link field through Application.OpenURL when openLink is called.
 */
using UnityEngine;

public class LinkButtonController : MonoBehaviour
{
    public string link;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void openLink(){
        Application.OpenURL(link);
    }
}
