/*
 * Holds one score counter per color and shows each score as text in its color. Other scripts reach
 * it through Singleton, which Awake sets. Each Numb pairs a color with a toggle, a layer for drawn
 * lines and a layer for balls. ByColor, Push and Pop match colors exactly. Push also sends the
 * first four letters of the line layer's name, upper-cased.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Panel : MonoBehaviour
{
    [Serializable]
    public class Numb 
    {
        public TextMeshProUGUI text;

        public Color color;

        public Toggle toggle;
        public bool IsSelected {
            get
            {
                // When no toggle is set, one is searched for under the text and kept.
                if(!toggle)
                    toggle = text.GetComponentInChildren<Toggle>();
                if(!toggle)
                    return false;
                return toggle.isOn;
            }
        }

        public int layer;

        public int ballLayer;

        public int score;
	}

    public Numb Selected {
        get
        {
            // Returns the first entry whose toggle is on, or null when none is on.
            foreach(var numb in numbs)
            {
                if(numb.IsSelected)
                    return numb;
            }
            return null;
        }
    }

    public Numb[] numbs;

    public static Panel Singleton;

	public Numb ByColor(Color c)
	{
		foreach(var numb in numbs)
		{
			if(numb.color == c)
				return numb;
		}
		return null;
	}

	void Awake()
	{
		Singleton = this;
		foreach(var numb in numbs)
		{
			numb.text.color = numb.color;
        }
    }

    void Update()
    {
        foreach(var numb in numbs)
        {
            numb.text.text = "" + numb.score;
		}
    }

    public void Push(Color color)
    {
        foreach(var x in numbs)
        {
			if(x.color == color)
			{
				x.score += 1;
				// Substring(0, 4) needs a layer name of at least four characters.
				Networkin.Send(LayerMask.LayerToName(x.layer).Substring(0, 4).ToUpper());
			}
        }
    }

	public void Pop(Color color)
	{
		foreach(var numb in numbs)
		{
			if(numb.color == color)
				numb.score -= 1;
		}
	}
}
