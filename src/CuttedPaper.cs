/*
 * Represents a cut-off piece of paper. setMesh gives it a mesh and an outline drawn by the
 * LineRenderer. fall resets it to the origin and drops it with growing speed and a random spin.
 * Update hides the visual once fallTimer passes 1, so it shows only in the first second.
 */
using UnityEngine;

public class CuttedPaper : MonoBehaviour
{
    public float fallSpeedAcc;

    float fallSpeed;
    bool isFalling;

    float fallTimer;

    public GameObject visual;
    public LineRenderer lineRen;
    public MeshFilter meshFilter;

    public Material mat;

    float rotatingSpeed;

    void Start(){

    }

    public void updateLineRen(Vector2[] points){
        lineRen.positionCount = points.Length;

         Vector3[] arr = new Vector3[points.Length];

        for(int i = 0; i<arr.Length; i++){
            arr[i] = points[i];
        }

        lineRen.SetPositions(arr);
    }

    public void setMesh(Mesh mesh, Vector2[] points){
        meshFilter.mesh = mesh;
        updateLineRen(points);
    }

    public void fall(){
        isFalling = true;
        fallSpeed = 0;

        fallTimer = 0;

        transform.position = new Vector3(0,0,transform.position.z);
        transform.rotation = Quaternion.identity;

        // With int arguments Random.Range returns a whole number from -6 to 5, used as degrees per
        // second.
        rotatingSpeed = Random.Range(-6,6);
    }

    void Update()
    {
        fallTimer += Time.deltaTime;


        if(fallTimer > 1){
            visual.SetActive(false);
        }else{
            visual.SetActive(true);
        }

        if(isFalling){
            fallSpeed += fallSpeedAcc * Time.deltaTime;
            transform.Translate(0, -1 * fallSpeed * Time.deltaTime, 0);
            transform.Rotate(0,0, rotatingSpeed * Time.deltaTime);

            // The fall stops once the piece is below y = -10.
            if(transform.position.y < -10){
                isFalling = false;
            }
        }
    }
}
