/*
 * Picks an NGUI UIRoot manualHeight from the screen aspect ratio against a 750x1334 design, so a
 * screen taller than the design keeps the full design width on screen.
 */
using System;
using UnityEngine;

public class AdjustScreen : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    static void AdaptiveUI()
    {        
        float DesignWidth = 750;
        float DesignHeights = 1334;
        UIRoot rootui = GameObject.FindObjectOfType<UIRoot>();

        if (rootui != null)
        {
                
            // Both sides are float divisions. Example: 1125x2436 gives 2.165 > 1.779, so the
            // height becomes round(750/1125*2436) = 1624; a 1536x2048 screen (1.333) keeps 1334.
            if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(DesignHeights) / DesignWidth)
            {
                rootui.manualHeight = Mathf.RoundToInt(Convert.ToSingle(DesignWidth) / Screen.width * Screen.height);
            }
            else
            {
                rootui.manualHeight = (int)DesignHeights;
            }

        }
    }
}
