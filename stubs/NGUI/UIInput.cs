// Stand-in for NGUI's UIInput: the typed text and whether the field has the keyboard focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = "";
    public bool isSelected;
}
