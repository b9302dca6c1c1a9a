/*
 * Hides the assigned panel when this object receives an OnClick message.
 */
using UnityEngine;

public class CloseSelfOnClick : MonoBehaviour
{
    public GameObject YinShiPanel;
    // Use this for initialization
    void Start()  
    {  
  
    }

    private void OnClick()
    {
        YinShiPanel.SetActive(false);
    }
}
