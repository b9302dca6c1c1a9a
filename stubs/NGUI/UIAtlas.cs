// Stand-in for NGUI's UIAtlas: the names of the sprites the atlas holds, in atlas order.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<string> spriteList = new List<string>();

    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> names = new BetterList<string>();
        foreach (string name in spriteList)
            names.Add(name);
        return names;
    }
}
