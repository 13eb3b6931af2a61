/*
 * Pans the camera while the middle mouse button is held and zooms with the scroll wheel, all from
 * one endless coroutine.
 */
using System.Collections;
using UnityEngine;

public class CameraControls : MonoBehaviour
{
    Vector3 MousePos()
    {
        var p = Input.mousePosition;
        p.z = 0.5f;
        return Camera.main.ScreenToWorldPoint(p);
    }

    IEnumerator Start()
    {
        var cam = Camera.main;
        while(true)
        {
            if(Input.GetMouseButton(2))
            {
                var originalPos = MousePos();
                while(Input.GetMouseButton(2))
                {
                    var delta = MousePos() - originalPos;
                    // Moving opposite to the cursor's world movement keeps the grabbed point under
                    // the cursor.
                    transform.localPosition -= delta;
                    // The position is read again after the move, so the next delta is measured
                    // against the shifted view.
                    originalPos = MousePos();
                    yield return null;
                }
            }
            // Scrolling up lowers orthographicSize, which zooms in. The clamp keeps the size from
            // 1 to 100.
            cam.orthographicSize -= Input.mouseScrollDelta.y;
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, 1, 100);
            yield return null;
        }
    }
}
