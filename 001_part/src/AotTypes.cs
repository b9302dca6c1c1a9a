/*
 * Declares an empty MonoBehaviour component that holds no state and has no behaviour.
 */
using UnityEngine;


public class AotTypes : MonoBehaviour  {

}
