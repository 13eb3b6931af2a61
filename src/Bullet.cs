/*
 * Removes a fired ball when it leaves the camera view or after 60 seconds. When a player touches
 * it, it takes touchedColor and fades out instead. Its first Agent contact only sets leftSpawn. A
 * later Agent contact destroys it, and when a player was hit and the colors match, it also grows
 * the collider and adds a point through Panel.Push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    Vector3 velocity;
    Rigidbody2D body;
    public bool hitPlayer { get; private set; }
    public SpriteRenderer renderer;
    public Color touchedColor;
    bool leftSpawn;
    IEnumerator Start()
    {
        body = GetComponent<Rigidbody2D>();
        float lifetime = 60;
        while(lifetime > 0)
        {
            lifetime -= Time.deltaTime;
            var viewport = Camera.main.WorldToViewportPoint(transform.position);
            // Viewport coordinates run from 0 to 1 across the view, so any value outside that
            // range means the ball is off-screen.
            if(viewport.x < 0 || viewport.x > 1 || viewport.y < 0 || viewport.y > 1)
                break;
            yield return null;
        }
        Destroy(gameObject);
    }

    public void Hit()
    {
        renderer.color = touchedColor;
        hitPlayer = true;
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        var timeLeft = 1f;
        var c = renderer.color;
        while(timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // Alpha follows the remaining time and drops from 1 to 0 over one second.
            c.a = timeLeft;
            renderer.color = c;
            yield return null;
        }
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var agent = collision.gameObject.GetComponentInParent<Agent>();
        if(agent)
        {
            // The ball spawns at its agent's position, so the first Agent contact only marks that
            // it has left.
            if(leftSpawn)
            {
                Destroy(gameObject);
                if(hitPlayer && touchedColor == agent.GetComponentInChildren<SpriteRenderer>().color)
                {
                    collision.transform.localScale *= 1.3f;
                    Panel.Singleton.Push(touchedColor);
                    StartCoroutine(FadeOut());
                }
            }
            else
            {
                leftSpawn = true;
            }
        }
    }
}
