/*
 * Text input popup: toShow fills the field and opens it, and OK hands the entered text to
 * callbackfunc. Every close clears both the text and the callback, so a caller must assign
 * callbackfunc again for each use.
 */
using UnityEngine;

public class EditorMgr : MonoBehaviour
{
    public UIInput InputField;

    public delegate void callback(string str);
    public callback callbackfunc;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void toShow(string info)
    {
        InputField.value = info;
        this.gameObject.SetActive(true);
    }
    public void toClose()
    {
        InputField.value = string.Empty;
        callbackfunc = null;
        this.gameObject.SetActive(false);
    }

    public void okBtn_click()
    {
        // Read before toClose, which empties the field and drops the callback.
        string _value = InputField.value;
        if (callbackfunc != null) {
            callbackfunc(_value);
        }

        toClose();
    }

    public void XBtn_click()
    {
        toClose();
    }

}
