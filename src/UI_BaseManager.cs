using UnityEngine;

/// <summary>
/// Base of the screen managers: the screen that holds a manager calls DoOnEnable when it is shown
/// and DoUpdate once a frame while it is active.
/// </summary>
public class UI_BaseManager : MonoBehaviour
{
    public virtual void DoOnEnable()
    {
    }

    public virtual void DoUpdate()
    {
    }
}
