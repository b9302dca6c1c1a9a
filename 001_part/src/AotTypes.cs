using UnityEngine;
using GameDataEditor;


/// <summary>
/// Declares no members.
/// </summary>
public class AotTypes : MonoBehaviour  {

}
