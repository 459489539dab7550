/*
 * Turns this object with the device gyroscope and eases its position toward a point scaled from
 * the attitude's x and y angles.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridController : MonoBehaviour
{
    public Text testText;

    public float moveMult = 1.5f;
    public float lerpSpeed = 0.1f;

    void Start()
    {
    }

    void Update()
    {
        Vector3 angles = Input.gyro.attitude.eulerAngles;

        testText.text = Input.gyro.rotationRate.ToString();

        // DeltaAngle maps angles into -180 to 180, so 350 degrees becomes -10 before scaling by
        // moveMult / 6.2.
        Vector2 newPos = new Vector2(Mathf.DeltaAngle(0, angles.x), Mathf.DeltaAngle(0, angles.y));

        transform.rotation = Input.gyro.attitude;

        newPos *= moveMult / 6.2f;

        Vector3 lerp = Vector2.Lerp(transform.position, newPos, lerpSpeed);
        lerp.z = transform.position.z;
        transform.position = lerp;
    }
}
