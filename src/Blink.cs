using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Blink : MonoBehaviour
{
    public float onTime = 0.4f;
    public float offTime = 0.1f;
    public float blinkFor = 2;

    void OnEnable()
    {
        // The blink loop checks enabled, so turning the component off ends the blinking after the
        // current phase; turning it on again starts the blinking anew.
        StopAllCoroutines();
        StartCoroutine(DoBlink());
        // A blinkFor of zero or less blinks with no end until something else disables the
        // component.
        if(blinkFor > 0)
            StartCoroutine(DoTimeout());
    }

    IEnumerator DoTimeout()
    {
        yield return new WaitForSeconds(blinkFor);
        enabled = false;
    }

    IEnumerator DoBlink()
    {
        var sprite = GetComponentInChildren<SpriteRenderer>();
        var tex = GetComponentInChildren<TextMeshProUGUI>();
        // Needs a sprite or a text; with neither, this throws. The original RGB is kept and only
        // alpha changes.
        var c = sprite ? sprite.color : tex.color;
        while(enabled)
        {
            c.a = 0;
            if(sprite) sprite.color = c;
            if(tex) tex.color = c;
            yield return new WaitForSeconds(offTime);
            c.a = 1;
            if(sprite) sprite.color = c;
            if(tex) tex.color = c;
            yield return new WaitForSeconds(onTime);
        }
    }
}
