using UnityEngine;
/// <summary>
/// Holds no behaviour beyond an empty Start.
/// </summary>
public class CreateBodyItem : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
}
