using UnityEngine;

/// <summary>
/// On the top bar: while it is held down, main does not ray-check the model under the finger.
/// </summary>
public class TopOnClick : MonoBehaviour
{
    public static bool IsTopDown = false;

    void OnPress(bool isPressed)
    {
        IsTopDown = isPressed;
    }
}
