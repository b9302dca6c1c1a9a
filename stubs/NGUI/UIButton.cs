// Stand-in for NGUI's UIButton: its onClick list runs on the OnClick message; normalSprite also sets the sprite it sits on.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormalSprite;

    public string normalSprite
    {
        get { return mNormalSprite ?? ""; }
        set
        {
            mNormalSprite = value;
            foreach (UISprite sprite in GetComponents<UISprite>())
                sprite.spriteName = value;
        }
    }

    void OnClick()
    {
        if (current == null && enabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }
}
