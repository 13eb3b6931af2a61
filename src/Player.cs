/*
 * Lets the player draw walls that cost points from the selected color's counter. The right button
 * traces a freehand line. The left button drags a straight segment from where it was pressed.
 * Drawing stops when the button is released or the points run out. Each line is a copy of
 * baseLineRenderer placed under this object. It takes the counter's color and layer, and its
 * points are copied into an EdgeCollider2D.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
	public LineRenderer baseLineRenderer;
	Vector3 startScale;

    public Vector3 MousePos()
    {
		var pos = Input.mousePosition;
		pos.z = 0.5f;
		// Returns the cursor in this object's local space, the same space as the lines placed
		// under it.
		return transform.worldToLocalMatrix.MultiplyPoint(Camera.main.ScreenToWorldPoint(pos));
    }

    void OnEnable()
    {
        StartCoroutine(DrawLines());
	}

	public static float Length(IList<Vector3> points)
	{
		float length = 0;
		// Adds the distances between neighboring points, so fewer than two points give 0.
		for(int i = 0; i < points.Count - 1; i++)
		{
			length += Vector3.Distance(points[i], points[i + 1]);
		}
		return length;
	}

	IEnumerator DrawLines()
    {
        // Waiting one frame lets the panel's Awake set Singleton before it is read.
        yield return null;
		while(true)
		{
            var selectedNumb = Panel.Singleton.Selected;
            // Selected is null when no toggle is on, and then nothing is drawn. With no points, the
            // counter blinks instead.
            if(selectedNumb == null)
            {
                yield return null;
                continue;
            }
            if(selectedNumb.score <= 0)
            {
                selectedNumb.text.GetComponentInChildren<Blink>().enabled = true;
				yield return null;
				continue;
			}
            if(Input.GetMouseButton(1) && !MoreInput.IsOverUI())
            {
                int scoreTaken = 0;
				var renderer = Instantiate(baseLineRenderer, transform, false);
				var edgeCollider = renderer.GetComponent<EdgeCollider2D>();
				renderer.startColor = renderer.endColor = selectedNumb.color;
                renderer.gameObject.layer = selectedNumb.layer;
                // The Line gets the same color, so clicking it later refunds the right counter.
                renderer.GetComponentInChildren<Line>().color = selectedNumb.color;
                var points = new List<Vector3>();
                points.Add(MousePos());
                // This loop stops once the length beyond the points already charged reaches the
                // remaining score. Since the score is charged as the line grows, the total length
                // stays near the starting score.
                while(Input.GetMouseButton(1) && Length(points) - scoreTaken < selectedNumb.score)
                { 
                    points.Add(MousePos());
		            renderer.positionCount = points.Count;
		            renderer.SetPositions(points.ToArray());
		            edgeCollider.points = points.Select(a => new Vector2(a.x, a.y)).ToArray();
					// Charges only the whole units added since the last charge. With a score of 10
					// and lengths of 3.7 then 6.2, it charges 3 and then 3, leaving 4 with
					// scoreTaken at 6.
					int newScore = (int)Length(points) - scoreTaken;
                    selectedNumb.score -= newScore;
					scoreTaken += newScore;
                    yield return null;
                }
            }
			if(Input.GetMouseButton(0) && !MoreInput.IsOverUI())
			{
                int scoreTaken = 0;
				var renderer = Instantiate(baseLineRenderer, transform, false);
				var edgeCollider = renderer.GetComponent<EdgeCollider2D>();
				renderer.startColor = renderer.endColor = selectedNumb.color;
                renderer.gameObject.layer = selectedNumb.layer;
                renderer.GetComponentInChildren<Line>().color = selectedNumb.color;
                Vector3[] points = new Vector3[2];
                points[0] = points[1] = MousePos();
				renderer.positionCount = 2;
				renderer.SetPositions(points);
                // Uses the same budget rule with only the end point moving. Pulling the end back
                // makes newScore negative and returns points to the counter.
                while(Input.GetMouseButton(0) && Length(points) - scoreTaken < selectedNumb.score)
                { 
                    points[1] = MousePos();
		            renderer.SetPositions(points);
		            edgeCollider.points = points.Select(a => new Vector2(a.x, a.y)).ToArray();
					int newScore = (int)Length(points) - scoreTaken;
                    selectedNumb.score -= newScore;
					scoreTaken += newScore;
                    yield return null;
                }
			}
			yield return null;
		}
	}
}
