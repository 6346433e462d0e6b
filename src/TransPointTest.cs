using UnityEngine;

/// <summary>
/// The garage's page dots (GaragePopup's imgPopup/point): one child per car, only the current one lit.
/// </summary>
public class TransPointTest : MonoBehaviour
{
    public void SetPoint(int index)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == index);
        }
    }
}
