using UnityEngine;

public class ShowNameLabel : MonoBehaviour {
    public GameObject NameLabel;
    bool IsHaveInit = false;
	void Start () {
	
	}

    void Update()
    {
    }

    void OnPress(bool isOver) 
    {
        if (isOver)
        {
            NameLabel.SetActive(true);
        }
        else
        {
            NameLabel.SetActive(false);
        }
    }

    void OnSelect(bool isOver)
    {
        if (isOver)
        {
            NameLabel.SetActive(true);
        }
        else
        {
            NameLabel.SetActive(false);
        }
    }
}
