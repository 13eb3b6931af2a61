/*
 * Chooses which of several player sprites is shown. Each slot shows either its pulsing placeholder
 * or its player. Clicking a placeholder resets every enabled slot to its placeholder and then
 * shows this slot's player. Slots that start at or beyond the left or right edge of the view begin
 * with the placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSlot : MonoBehaviour
{
    /// <summary>
    /// Slots join the list in OnEnable and leave in OnDisable, so a click resets only enabled
    /// slots.
    /// </summary>
    static List<PlayerSlot> slots = new List<PlayerSlot>();

    public PlayerSprite player;
    public SpriteRenderer slot;
    Vector3 startingScale;

    public float pulseAmount = 0.1f;

    public float pulseRate = 3;

    void OnEnable()
    {
        slots.Add(this);
    }

    void OnDisable()
    {
        slots.Remove(this);
    }

    void Start()
    {
        startingScale = slot.transform.localScale;
		var viewport = Camera.main.WorldToViewportPoint(transform.position);
		if(viewport.x <= 0 || viewport.x >= 1)
		{
            slot.gameObject.SetActive(true);
            player.gameObject.SetActive(false);
		}
    }

    void Update()
    {
        if(player.gameObject.activeSelf)
        {
            slot.gameObject.SetActive(false);
        }
        else
        {
            slot.gameObject.SetActive(true);
        }
        // Sin plus 0.5 runs from -0.5 to 1.5. With a pulseAmount of 0.1, each axis swings from
        // 0.05 below to 0.15 above the starting scale.
        slot.transform.localScale = startingScale + Vector3.one * (Mathf.Sin(Time.time * pulseRate) + 0.5f) * pulseAmount;
    }

    private void OnMouseUpAsButton()
    {
        if(MoreInput.IsOverUI()) return;
        // A slot whose player is already shown ignores clicks.
        if(player.gameObject.activeSelf) return;
        foreach(var p in slots)
        {
            p.slot.gameObject.SetActive(true);
            p.player.gameObject.SetActive(false);
        }
        slot.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
    }
}
