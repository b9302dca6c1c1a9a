// Stand-in for NGUI's sprite widgets (UISprite, UITexture, UI2DSprite): they keep what they show.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UI2DSprite : UIWidget
{
}
