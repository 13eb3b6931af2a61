/*
 * Spawns colored balls from this object in an endless coroutine, and each frame eases the child
 * sprite's scale back toward its starting scale. Each ball gets a random direction between
 * startAngle and endAngle, a random force between forceMin and forceMax, and the sprite's current
 * color. That color also picks the ball's physics layer through Panel.Singleton.ByColor. A larger
 * sprite shortens the wait between shots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Agent : MonoBehaviour
{
    public GameObject BulletPrefab;
    public float spewRate = 0.05f;
    public float startAngle, endAngle;
    public float forceMin = 1000, forceMax = 1000;
    public float restoreRate = 0.5f;
    SpriteRenderer spriteRenderer;
    Transform spriteTransform;
    Vector3 startScale;

    IEnumerator Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        spriteTransform = spriteRenderer.transform;
        startScale = spriteTransform.localScale;
        while(true)
        {
            float radz = UnityEngine.Random.Range(startAngle, endAngle) * Mathf.Deg2Rad;
            // Angles are measured clockwise from straight up: 0 gives (0,1) and 90 gives (1,0).
            var force = new Vector2(Mathf.Sin(radz), Mathf.Cos(radz));
            force *= UnityEngine.Random.Range(forceMin, forceMax);
            var go = Instantiate(BulletPrefab, transform.position, Quaternion.identity);
            go.GetComponentInChildren<Rigidbody2D>().AddForce(force);
            go.GetComponent<Bullet>().touchedColor = spriteRenderer.color;
            go.GetComponentInChildren<SpriteRenderer>().color = spriteRenderer.color;
            // ByColor returns null when no panel entry has exactly this color, so the sprite color
            // must match one.
            go.layer = Panel.Singleton.ByColor(spriteRenderer.color).ballLayer;
            float scale = spriteTransform.localScale.x / startScale.x;
            // The wait shrinks as the scale ratio grows: at twice the starting width, a spewRate
            // of 0.05 waits 0.025 seconds.
            yield return new WaitForSeconds(spewRate / scale);
        }
    }

    void Update()
    {
        // Each frame closes the fraction deltaTime*restoreRate of the remaining gap to startScale.
        spriteTransform.localScale = Vector3.Lerp(spriteTransform.localScale, startScale, Time.deltaTime * restoreRate);
    }

    void OnDrawGizmos()
    {
        var p = transform.position;
        // Marks the two edges of the firing arc, each 20 units long.
        var min = p + new Vector3(Mathf.Sin(startAngle * Mathf.Deg2Rad), Mathf.Cos(startAngle * Mathf.Deg2Rad)) * 20;
        var max = p + new Vector3(Mathf.Sin(endAngle * Mathf.Deg2Rad), Mathf.Cos(endAngle * Mathf.Deg2Rad)) * 20;
        Debug.DrawLine(p, min, Color.yellow);
        Debug.DrawLine(p, max, Color.yellow);
    }
}
