/*
 * Destroys its own GameObject as soon as it enters any trigger collider, with no tag or layer
 * check. Every other physics callback here does nothing.
 */
using UnityEngine;

public class ArrowObject : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        Destroy(this.gameObject);
    }
    void OnTriggerStay(Collider other)
    {
    }
    void OnTriggerExit(Collider other)
    {
    }

    void OnCollisionEnter(Collision collision)
    {
    }


    void OnCollisionStay(Collision collision)
    {
    }


    void OnCollisionExit(Collision collision)
    {
    }


}
