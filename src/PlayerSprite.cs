/*
 * When a ball touches this sprite for the first time, the sprite grows by 10 percent, takes the
 * ball's color, marks the ball as hit and scores a point for that color. Each frame it eases back
 * to its starting scale and to white.
 */
using UnityEngine;

public class PlayerSprite : MonoBehaviour
{
    public SpriteRenderer renderer;
    Vector3 startScale;
    public void Start()
    {
        startScale = transform.localScale;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var bullet = collision.gameObject.GetComponentInChildren<Bullet>();
        // Hit sets hitPlayer, so a ball can score on only one sprite, and only once.
        if(bullet && !bullet.hitPlayer)
        {
            transform.localScale *= 1.1f;
            renderer.color = bullet.touchedColor;
            bullet.Hit();
            Panel.Singleton.Push(bullet.touchedColor);
        }
    }

    public float restoreRate = 0.5f;

    void Update()
    {
        transform.localScale = Vector3.Lerp(transform.localScale, startScale, Time.deltaTime * restoreRate);
        renderer.color = Color.Lerp(renderer.color, Color.white, Time.deltaTime * restoreRate);
    }
}
