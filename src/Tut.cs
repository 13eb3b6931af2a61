/*
 * If disableOnMouseClick is set, fades this hint sprite out over one second and destroys it the
 * first time the chosen mouse button is held.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Tut : MonoBehaviour
{
    public bool disableOnMouseClick;
    public int disableMouseClick;

    public void Update()
    {
        // disableMouseClick is the button index that GetMouseButton takes: 0 is left, 1 is right
        // and 2 is middle.
        if(Input.GetMouseButton(disableMouseClick) && disableOnMouseClick)
        {
            StartCoroutine(FadeOut());
            // Clearing the flag stops Update from starting another fade while the button stays
            // down.
            disableOnMouseClick = false;
        }
    }

    IEnumerator FadeOut()
    {
        var timeLeft = 1f;
        var renderer = GetComponentInChildren<SpriteRenderer>();
        var c = renderer.color;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            c.a = timeLeft;
            renderer.color = c;
            yield return null;
        }
        Destroy(gameObject);
    }
}
