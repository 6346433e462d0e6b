/*
 * Knocks over an obstacle hit by the player's car. On a collision with the Player layer it stops
 * the parent's Animator and its own Animation. If it has a Rigidbody, it turns on gravity and
 * pushes the object along the first contact normal with force 350. It then moves the object to the
 * HitEndObject layer and destroys it two seconds later.
 */
using UnityEngine;

public class HitObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerStay(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Turning off the animators first stops them from setting the transform while physics
            // moves the object.
            if (transform.parent.GetComponent<Animator>() != null)
            {
                transform.parent.GetComponent<Animator>().enabled = false;
            }
            if (transform.GetComponent<Animation>() != null)
            {
                transform.GetComponent<Animation>().enabled = false;
            }
            var rigid = this.gameObject.GetComponent<Rigidbody>();
            if (rigid != null)
            {
                rigid.useGravity = true;
                rigid.AddForce(collision.contacts[0].normal * 350);
                this.gameObject.layer = LayerMask.NameToLayer("HitEndObject");
                Destroy(this.gameObject, 2);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
    }

    private void OnCollisionExit(Collision collision)
    {
    }
}
