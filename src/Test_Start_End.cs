/*
 * A component whose enable and disable callbacks do nothing.
 */
using UnityEngine;

public class Test_Start_End : MonoBehaviour {

    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }
}
