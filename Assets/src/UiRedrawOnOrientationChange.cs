using Assets.Scripts.UI.GUI.Mobile.DeviceOrientation;
using CalraTo;
using UnityEngine;
using UnityEngine.UI;

public class UiRedrawOnOrientationChange : MonoBehaviour, IOrientationListener
{
    [SerializeField]
    private RectTransform _layoutTarget;

    void Awake()
    {
        // Falls back to this object's own RectTransform when none is set in the inspector.
        if(_layoutTarget == null)
        {
            _layoutTarget = GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// async void: the caller does not wait for the rebuild, which happens two frames later.
    /// </summary>
    public async void OrientationChanged(ScreenOrientation orientation)
    {
        //Let any current draw cycles 
        //complete.
        await new WaitForUpdate();

        //Trigger a full rebuild of the layout
        //based on any current layout settings/
        await new WaitForUpdate();
        // Rebuilds only the target and its children, immediately.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_layoutTarget);
    }
}
