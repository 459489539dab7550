/*
 * Drives the main camera's framing and two post-process effects through a shared SleekRender
 * settings object. Awake publishes the instance in the static main field and caches Camera.main,
 * so the other methods need Awake to have run first. Moves and zooms are DOTween tweens with fixed
 * durations. Update runs two effects each frame: a red colorize fade started by red(), and a bloom
 * pulse started by shock() that decays back to the default intensity. The default bloom is held in
 * a static field, so it is read from the settings once and kept across scene reloads.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    public float startOrtho;
    public float farOrtho;
    public float orthographicOffset;
    public static CameraController main;
    Camera cam;

    public SleekRender.SleekRenderPostProcess postScript;
    public SleekRender.SleekRenderSettings settings;

    public float bloomAmount;
    public float shockTime;
    float shockTimer;

    [Space]
    public float redAlpha;
    public float redAlphaSpeed;

    bool redTweening;

    /// <summary>
    /// Static so the first scene's bloom intensity survives reloads; Start treats zero as not yet
    /// read.
    /// </summary>
    static float defBloom;
    bool isBloomEnabled = true;

    public void Awake(){
        main = this;
        cam = Camera.main;
    }

    public void setBloom(bool isOn){
        settings.bloomEnabled = isOn;
        isBloomEnabled = isOn;
    }

    public void red(){
        settings.colorizeEnabled = true;
        // Starting the alpha at zero lets Update fade the red in from transparent up to redAlpha.
        settings.colorize.a = 0;
        redTweening = true;
    }

    public void changeOrtho(float ortho){
        cam.orthographicSize = ortho;
    }

    public void tweenOrtho(float ortho){
        cam.DOOrthoSize(ortho, 1);
    }


    public void closeCamera(){
        AudioManager.main.Play("whooshExit");
        transform.DOMove(Vector3.zero, 0.6f);
        tweenOrtho(1.4f);
        // Snapping the angles to zero first makes the rotation tween start from the same pose on
        // every call.
        transform.localEulerAngles = new Vector3(0,0,0);
        transform.DOLocalRotate(new Vector3(90,90,0), 0.6f, RotateMode.Fast);
    }

    public void openCamera(){
        AudioManager.main.Play("whooshEnter");
        transform.localEulerAngles = new Vector3(90,90,0);
        transform.DOLocalRotate(new Vector3(0,0,0), 0.6f, RotateMode.Fast);
    }

    public void adaptToMesh(Mesh mesh){
        transform.DOMove(mesh.bounds.center, 0.4f);
        
        float horz = mesh.bounds.extents.x;
        // The orthographic size is the mesh's half-width divided by the aspect, plus a margin:
        // extents.x 2, aspect 0.5 and offset 0.3 give 4.3.
        float vert = (horz / cam.aspect) + orthographicOffset;

        cam.DOOrthoSize(vert, 0.4f);
    }


    void Start(){
        if(defBloom == 0)
                defBloom = settings.bloomIntensity;
            
        settings.bloomIntensity = defBloom;
        settings.colorizeEnabled = false;
    }

    float calcVertivalFOV(float hFOVInDeg, float aspectRatio)
    {
        float hFOVInRads = hFOVInDeg * Mathf.Deg2Rad;
 
        // First, calculate the vertical FOV that would show this much extra content given the
        // aspect ratio.
        float vFOVInRads = 2 * Mathf.Atan(Mathf.Tan(hFOVInRads / 2) / aspectRatio);
 
        // Then, convert back to degrees and return
        return vFOVInRads * Mathf.Rad2Deg;
    }

    public void shock(){
        shockTimer = shockTime;
    }
    
    void Update()
    {   


        if(redTweening && settings.colorize.a < redAlpha){
            settings.colorize.a += (byte)(Time.deltaTime * redAlphaSpeed);
        }else{
            redTweening = false;
        }

        shockTimer -= Time.deltaTime;
        shockTimer = Mathf.Clamp(shockTimer, 0, shockTime);

        if(shockTimer > 0){
            // Bloom falls linearly from defBloom + bloomAmount to defBloom; halfway through
            // shockTime it is defBloom + bloomAmount / 2.
            settings.bloomIntensity = defBloom + ((shockTimer/shockTime) * bloomAmount);
        }else{
            settings.bloomIntensity = defBloom;
        }

    }
}
