using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every view and popup shown by UIManager. _viewName is the name UIManager gave the view.
/// </summary>
public class ViewBase : MonoBehaviour
{
    public string _viewName;

    // Guards read lockButton; some popups set _lockButton. Both are the same state.
    protected bool _lockButton = false;

    public bool lockButton
    {
        get { return _lockButton; }
        set { _lockButton = value; }
    }

    protected virtual void SetChild()
    {
    }

    public virtual void Initialize(Dictionary<string, object> options)
    {
    }

    public virtual void BackKeyAction()
    {
    }
}
