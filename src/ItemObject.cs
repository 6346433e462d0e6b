/*
 * Track pickup of type coin, life or star. When a Player-layer collider overlaps it, it reports
 * its type and index to GameView.GetItem, spawns a particle effect at its first child, and
 * destroys itself. A life item is ignored while the crash count is 0, so it stays on the track
 * until the player has crashed. OnTriggerStay repeats the whole check, so a life item already
 * overlapping the car is collected once the crash count rises.
 */
using UnityEngine;
using DG.Tweening;

public class ItemObject : MonoBehaviour
{
    public enum ItemType
    {
        coin = 0,
        life = 1,
        star = 2,
    }

    public ItemType type;
	public int itemIndex;
    /// <summary>
    /// Set just before Destroy, because the object stays until the end of the frame and another
    /// trigger callback could otherwise collect it a second time.
    /// </summary>
    bool isDestroy;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if(isDestroy)
        {
            return;
        }
        if (other.gameObject.layer != LayerMask.NameToLayer("Player"))
        {
            return;
        }
        if (type == ItemType.life && MonoSingleton<UIManager>.Instance.GetView<GameView>().GetCrashCount() == 0)
        {
            return;
        }
            Debug.Log("GameObject.FindGameView======================"+GameObject.Find("GameView").name);
            // Looks up an active object named "GameView" by name, separately from the UIManager
            // lookup used for the crash count.
            GameObject.Find("GameView").GetComponent<GameView>().GetItem(type, itemIndex);
        

        if (type == ItemType.coin)
        {
            // The first child serves as the spawn point and rotation for the effect.
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Coin_Add"), transform.GetChild(0).position, transform.GetChild(0).rotation);
        }
        if (type == ItemType.star)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Star_Add"), transform.GetChild(0).position, transform.GetChild(0).rotation);
        }
        if (type == ItemType.life)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Life_Add"), transform.GetChild(0).position, transform.GetChild(0).rotation);
            // A life pickup spawns two effects.
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Star_Add2"), transform.GetChild(0).position, transform.GetChild(0).rotation);
        }

        isDestroy = true;
        Destroy(transform.gameObject);
      }

	void OnTriggerStay(Collider other)
	{
        if(isDestroy)
        {
            return;
        }
        if (other.gameObject.layer != LayerMask.NameToLayer("Player"))
        {
            return;
        }
        if (type == ItemType.life && MonoSingleton<UIManager>.Instance.GetView<GameView>().GetCrashCount() == 0)
        {
            return;
        }
            GameObject.Find("GameView").GetComponent<GameView>().GetItem(type, itemIndex);
        

        if (type == ItemType.coin)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Coin_Add"), transform.GetChild(0).position, transform.GetChild(0).rotation);
        }
        if (type == ItemType.star)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Star_Add"), transform.GetChild(0).position, transform.GetChild(0).rotation);
        }
        if (type == ItemType.life)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Life_Add"), transform.GetChild(0).position, transform.GetChild(0).rotation);
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Item_Star_Add2"), transform.GetChild(0).position, transform.GetChild(0).rotation);
        }

        isDestroy = true;
        Destroy(transform.gameObject);
    }

	void OnTriggerExit(Collider other)
	{
    }
}
