using UnityEngine;
using UnityEngine.UI;

public class ThunderController : MonoBehaviour
{
    public float maxLightningTime = 0f;
    float lightningTimer = 0f;

    public float maxLightningLength = 0f;
    float lightningLength = 0f;
    // Starts below zero so the first frame rolls a wait and a length before any flash.
    float lightningLengthTimer = -1f;

    [Space]
    public Image blackImage;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        lightningTimer -= Time.deltaTime;
        if(lightningTimer < 0f)
        {
            // When the wait elapses, a flash fades out over lightningLength. Once that runs below
            // zero, a new wait and length are rolled.
            if(lightningLengthTimer < 0f)
            {
                lightningTimer = Random.Range(0f, maxLightningTime); 
                lightningLength = Random.Range(0f, maxLightningLength);
                lightningLengthTimer = lightningLength;
            }
            else
            {
                // This holds only on the first frame of a flash, so shake and sound fire once per
                // flash.
                if (lightningLengthTimer == lightningLength)
                {
                    CameraController.main.shock();
                    EZCameraShake.CameraShaker.Instance.ShakeOnce(0.3f, 6f, 0f, 1.2f);

                    AudioManager.main.Play("lightning");
                }


                lightningLengthTimer -= Time.deltaTime;
                // Alpha climbs from 0 back to 1. For example, length 2 with 0.5 left gives 0.75.
                Color currColor = new Color(0f, 0f, 0f, 1f - (lightningLengthTimer / lightningLength));
                blackImage.color = currColor;
            }
        }
    }
}
