/*
 * Moves a bouncing dot at constant speed along its local up axis and ends the game when it leaves
 * the paper. Start registers the dot with GameManager, trims its speed by level, and starts a
 * check that runs every 0.1 to 0.4 seconds. A hit on an object tagged Paper reflects the heading
 * about the contact normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Dot : MonoBehaviour
{
    public float speed;
    Paper paper;

    public Vector2 vec;
    public Vector2 vec2;
    public float rot;

    ContactPoint2D contactPoint;

    Rigidbody2D rb;

    void Start(){
        rb = GetComponent<Rigidbody2D>();
        paper = GameManager.main.paper;

        GameManager.main.dots.Add(this);

        if(GameManager.currLevel < 8){
            // The cut is 0.026 per level: level 5 loses 0.13, and from level 8 on no cut applies.
            speed -= (GameManager.currLevel) * 0.026f;
        }

        StartCoroutine(checkOutside());
    }

    void FixedUpdate()
    {
        vec = transform.up;
        rot = Vector2Extension.ToAngle(vec);

        Vector2 vector = transform.position;
        vector.Normalize();
        vec2 = vector;

        rb.velocity = transform.up * speed;
    }

    public void OnCollisionEnter2D(Collision2D col){
        if(col.gameObject.tag == "Paper"){
            if(col.contacts.Length != 0){
                AudioManager.main.Play("pop");
                var surfaceNormal = col.contacts[0].normal;

                Vector2 myVec = transform.up;
 
                Vector2 reflectVector = Vector2.Reflect(myVec, surfaceNormal);

                float newRot = reflectVector.ToAngle();
                // Stepping back by two frames' travel before turning moves the dot off the surface
                // it hit.
                transform.Translate(0, -speed * 2 * Time.deltaTime, 0, Space.Self);
                transform.eulerAngles = new Vector3(0,0,newRot - 90);
            }
        }
    }

    IEnumerator checkOutside(){
        while(true){
            yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));

          if(!(paper.checkPosInsidePaper(this.transform.position)))
            {
                GameManager.main.gameOver();
            }
        }
    }

    public void OnCollisionExit2D(Collision2D col){
       
    }
}
