/*
 * Main scene entry: on start it removes its own children and has UIManager show the main view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainScene : MonoBehaviour {

    public static string GetScenePath()
    {
        return "Scene/Main";
    }

    // Use this for initialization
    void Start () {

        // Runs backward because each immediate destroy shifts later child indices.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }

        MonoSingleton<UIManager>.Instance.Cleanse();
        MonoSingleton<UIManager>.Instance.Show<MainView>();
    }

    // Update is called once per frame
    void Update () {
		
	}
}
