/*
 * Gathers this object's position with point1 and point2 into a 2D array each frame, and offers a
 * cross-product test for whether a point lies inside a triangle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

using UnityEngine.Audio;

public class test : MonoBehaviour
{
    public Transform point1;
    public Transform point2;
    public Transform point3;

    public bool isInside;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector2[] m_Points = new Vector2[3];
        m_Points[0] = transform.position;
        m_Points[1] = point1.position;
        m_Points[2] = point2.position;

    }

    bool intpoint_inside_trigon(Vector2 s, Vector2 a, Vector2 b, Vector2 c)
    {
        float as_x = s.x - a.x;
        float as_y = s.y - a.y;

        // For a=(0,0), b=(1,0), c=(0,1), s=(0.2,0.2): ab gives 0.2 (true), ac gives -0.2
        // (differs), bc gives 0.6 (matches), so s is inside.
        bool s_ab = (b.x - a.x) * as_y - (b.y - a.y) * as_x > 0;

        if ((c.x - a.x) * as_y - (c.y - a.y) * as_x > 0 == s_ab)
            return false;

        if ((c.x - b.x) * (s.y - b.y) - (c.y - b.y) * (s.x - b.x) > 0 != s_ab)
            return false;

        return true;
    }
}
