using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Shows views from their prefabs under the canvas UIRoot and keeps them in the order shown; the
/// last one is the top view, the one that takes input and the back key.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    private Transform _uiRoot;
    private List<ViewBase> _viewList = new List<ViewBase>();

    /// <summary>
    /// The scene's UIRoot, or a 1280x720 canvas made for it. UIRoot belongs to the scene, so it is
    /// looked up again after a scene load.
    /// </summary>
    public Transform uiRootTransform
    {
        get
        {
            if (_uiRoot == null)
            {
                GameObject root = GameObject.Find("UIRoot");
                if (root == null)
                {
                    root = new GameObject("UIRoot", typeof(RectTransform));
                    root.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
                    root.transform.position = new Vector3(640, 360, 0);
                }
                _uiRoot = root.transform;
            }
            return _uiRoot;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ViewBase top = GetTopView();
            if (top != null)
            {
                top.BackKeyAction();
            }
        }
    }

    public T Show<T>(Dictionary<string, object> options = null) where T : ViewBase
    {
        MethodInfo getViewName = typeof(T).GetMethod("GetViewName", BindingFlags.Public | BindingFlags.Static);
        string viewName = (string)getViewName.Invoke(null, null);
        return (T)Show(viewName, options);
    }

    /// <summary>
    /// A view already shown is brought to the top and initialized again instead of made twice.
    /// </summary>
    public ViewBase Show(string name, Dictionary<string, object> options)
    {
        ViewBase view = GetView(name);
        if (view == null)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(name), uiRootTransform);
            go.name = name;
            view = go.GetComponent<ViewBase>();
            view._viewName = name;
        }
        else
        {
            _viewList.Remove(view);
        }

        view.transform.SetAsLastSibling();
        _viewList.Add(view);
        view.Initialize(options ?? new Dictionary<string, object>());
        return view;
    }

    /// <summary>
    /// Takes the view off the list at once. The object goes at the end of the frame, or right away
    /// when isImmediate is set.
    /// </summary>
    public void Hide(string name, bool isImmediate = false)
    {
        ViewBase view = GetView(name);
        if (view == null)
        {
            return;
        }

        _viewList.Remove(view);
        if (isImmediate)
        {
            DestroyImmediate(view.gameObject);
        }
        else
        {
            Destroy(view.gameObject);
        }
    }

    public bool IsTopView(string name)
    {
        ViewBase top = GetTopView();
        return top != null && top._viewName == name;
    }

    public ViewBase GetView(string name)
    {
        RemoveDestroyedViews();
        return _viewList.Find(view => view._viewName == name);
    }

    public T GetView<T>() where T : ViewBase
    {
        RemoveDestroyedViews();
        return _viewList.Find(view => view is T) as T;
    }

    /// <summary>
    /// Removes every view, e.g. when a scene starts.
    /// </summary>
    public void Cleanse()
    {
        RemoveDestroyedViews();
        List<ViewBase> views = new List<ViewBase>(_viewList);
        _viewList.Clear();
        foreach (ViewBase view in views)
        {
            DestroyImmediate(view.gameObject);
        }
    }

    public ParticleGenerator SetParticleGenerator(Transform parent, string particleName, ViewBase view)
    {
        GameObject go = new GameObject("ParticleGenerator");
        go.transform.SetParent(parent, false);
        ParticleGenerator generator = go.AddComponent<ParticleGenerator>();
        generator.SetParticle(particleName);
        return generator;
    }

    private ViewBase GetTopView()
    {
        RemoveDestroyedViews();
        if (_viewList.Count == 0)
        {
            return null;
        }
        return _viewList[_viewList.Count - 1];
    }

    // Views under a UIRoot that went with its scene compare == null.
    private void RemoveDestroyedViews()
    {
        _viewList.RemoveAll(view => view == null);
    }
}
