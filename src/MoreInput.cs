/*
 * Reports whether the pointer is over a UI element, so world clicks can be skipped there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoreInput : MonoBehaviour
{
	public static bool IsOverUI()
	{
        return EventSystem.current.IsPointerOverGameObject(); 
    }
}
