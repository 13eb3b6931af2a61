/*
 * Removes a clicked line and returns its drawn length, cut down to a whole number, to the score of
 * its color.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public Color color;
    public bool destroyOnClick = true;

    private void OnMouseUpAsButton()
    {
        if(!destroyOnClick) return;

        var renderer = GetComponentInChildren<LineRenderer>();
        var points = new Vector3[renderer.positionCount];
        renderer.GetPositions(points);
        // With points (0,0), (3,0) and (3,4.8), the length is 7.8, so 7 points come back.
        Panel.Singleton.ByColor(color).score += (int)Player.Length(points);
        Destroy(gameObject);
    }
}
