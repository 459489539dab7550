using System.Collections.Generic;
using UnityEngine;

public class Paper : MonoBehaviour
{
    // Half the side of the square that each level starts with, centred on the origin.
    public float size;

    // The outline, counter-clockwise. A straight cut of a convex outline leaves two convex pieces.
    public List<Vector2> points;

    MeshFilter meshFilter;
    EdgeCollider2D edgeCollider;

    Vector2 swipeStart;
    bool isSwiping;

    void Start(){
        meshFilter = GetComponent<MeshFilter>();
        edgeCollider = GetComponent<EdgeCollider2D>();

        setOutline(new List<Vector2>{ new Vector2(-size, -size), new Vector2(size, -size), new Vector2(size, size), new Vector2(-size, size) });
    }

    void Update(){
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // A swipe cuts only when it starts and ends outside the paper.
        if(Input.GetKeyDown(KeyCode.Mouse0)){
            swipeStart = pos;
            isSwiping = !GameManager.main.isGameplayLocked && !checkPosInsidePaper(pos);
        }

        if(Input.GetKeyUp(KeyCode.Mouse0) && isSwiping && !GameManager.main.isGameplayLocked && !checkPosInsidePaper(pos)){
            isSwiping = false;
            cut(swipeStart, pos);
        }
    }

    public bool checkPosInsidePaper(Vector2 pos){
        return isInside(points, pos);
    }

    void cut(Vector2 from, Vector2 to){
        Vector2 dir = to - from;
        List<Vector2> left = new List<Vector2>();
        List<Vector2> right = new List<Vector2>();

        for(int i = 0; i < points.Count; i++){
            Vector2 p = points[i];
            Vector2 q = points[(i + 1) % points.Count];
            float sideP = cross(dir, p - from);
            float sideQ = cross(dir, q - from);

            if(sideP >= 0)
                left.Add(p);
            if(sideP <= 0)
                right.Add(p);

            if(sideP * sideQ < 0){
                Vector2 hit = p + (q - p) * (sideP / (sideP - sideQ));

                // The swipe itself must cross the paper, not only its line.
                float along = Vector2.Dot(hit - from, dir) / Vector2.Dot(dir, dir);
                if(along < 0 || along > 1)
                    return;

                left.Add(hit);
                right.Add(hit);
            }
        }

        // A line that only touches the outline leaves no second piece.
        if(left.Count < 3 || right.Count < 3)
            return;

        if(!GameManager.isGameStarted)
            GameManager.main.gameStarting();

        // The piece with more dots stays; on a tie, the larger one.
        GameManager.main.findDots();
        int leftDots = 0;
        int rightDots = 0;
        foreach (var dot in GameManager.main.dots)
        {
            if(isInside(left, dot.transform.position))
                leftDots++;
            else if(isInside(right, dot.transform.position))
                rightDots++;
        }

        bool keepLeft = leftDots != rightDots ? leftDots > rightDots : area(left) >= area(right);
        List<Vector2> kept = keepLeft ? left : right;
        List<Vector2> fallen = keepLeft ? right : left;

        // A dot left on the falling piece is outside the paper now, and its own check ends the run.
        CuttedPaper cuttedPaper = FindObjectOfType<CuttedPaper>();
        cuttedPaper.setMesh(makeMesh(fallen), fallen.ToArray());
        cuttedPaper.fall();

        setOutline(kept);

        GameManager.main.currPer = area(kept) / (4 * size * size);
        GameManager.main.shakePerText();
        GameManager.main.updatePer();
        CameraController.main.adaptToMesh(meshFilter.mesh);
    }

    void setOutline(List<Vector2> outline){
        points = outline;
        meshFilter.mesh = makeMesh(outline);

        // The collider's last point closes the outline.
        List<Vector2> closed = new List<Vector2>(outline);
        closed.Add(outline[0]);
        edgeCollider.points = closed.ToArray();
    }

    Mesh makeMesh(List<Vector2> outline){
        Vector3[] vertices = new Vector3[outline.Count];
        int[] triangles = new int[(outline.Count - 2) * 3];

        for(int i = 0; i < outline.Count; i++){
            vertices[i] = outline[i];

            // A fan from the first point, wound clockwise so that it faces the camera.
            if(i >= 2){
                triangles[(i - 2) * 3] = 0;
                triangles[(i - 2) * 3 + 1] = i;
                triangles[(i - 2) * 3 + 2] = i - 1;
            }
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        return mesh;
    }

    static bool isInside(List<Vector2> outline, Vector2 pos){
        for(int i = 0; i < outline.Count; i++){
            if(cross(outline[(i + 1) % outline.Count] - outline[i], pos - outline[i]) < 0)
                return false;
        }
        return true;
    }

    static float area(List<Vector2> outline){
        float sum = 0;
        for(int i = 0; i < outline.Count; i++){
            sum += cross(outline[i], outline[(i + 1) % outline.Count]);
        }
        return sum / 2;
    }

    static float cross(Vector2 a, Vector2 b){
        return a.x * b.y - a.y * b.x;
    }
}
