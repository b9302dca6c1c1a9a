// Stand-in for NGUI's UIRoot: the UI's design height, as the app sets it for the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
