/*
 * Opens a gate's Animator with the "isOpen" bool while an object on the Player layer is inside its
 * trigger, and closes it when one leaves. A sound plays while the gate is tilted.
 */
using UnityEngine;

public class GateObject : MonoBehaviour
{

  // Start is called before the first frame update
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
    if (Input.GetKeyDown(KeyCode.A))
    {
      AnimatorStateInfo test = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
    }
    if (Input.GetKeyDown(KeyCode.S))
    {
    }

    // The sound plays only when the first child is on the HitObject layer and the local z angle
    // lies between 270 and 360, which is a tilt of up to 90° the negative way. The IsPlayingSFX
    // check keeps it from restarting every frame.
    if (transform.childCount > 0 && transform.GetChild(0).gameObject.layer == LayerMask.NameToLayer("HitObject"))
    {
      if (transform.localEulerAngles.z > 270f)
      {
        if (transform.localEulerAngles.z < 360f)
        {
          if (MonoSingleton<AudioManager>.Instance.IsPlayingSFX("Sounds/SFX/Sn4") == false)
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn4");
        }
      }
    }

  }

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
    {
      GetComponent<Animator>().SetBool("isOpen", true);
    }
  }

  /// <summary>
  /// Setting true again on each stay keeps the gate open while the player remains inside, even
  /// after another Player collider's exit has set it to false.
  /// </summary>
  private void OnTriggerStay(Collider other)
  {
    if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
    {
      GetComponent<Animator>().SetBool("isOpen", true);
    }
  }

  private void OnTriggerExit(Collider other)
  {
    if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
    {
      GetComponent<Animator>().SetBool("isOpen", false);
    }
  }
}
