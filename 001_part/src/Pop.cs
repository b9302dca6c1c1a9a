/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Pop : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }



}
