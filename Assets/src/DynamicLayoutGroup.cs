/*
 * Switches the object's layout group between horizontal and vertical depending on whether its rect
 * width exceeds ThresholdWidth. On every RectTransform size change, and once in Awake, it reads
 * the width and height and calls SetState. SetState infers the current state from the type of the
 * existing group and acts only when that state differs. A switch destroys the current group at
 * once and adds the other kind, reapplying the settings captured by GetParameters. Padding,
 * spacing, alignment and the child control and expand flags therefore carry over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DynamicLayoutGroup : UIBehaviour
{
    /// <summary>
    /// Widths strictly greater than this go horizontal, and equal or smaller widths go vertical.
    /// With a threshold of 600, a width of 600 gives vertical and 601 gives horizontal.
    /// </summary>
    [SerializeField]public float ThresholdWidth;
    public HorizontalOrVerticalLayoutGroup CurrentLayout;
    public float Width;
    public float Height;
    
    /// <summary>
    /// Stays null until InitParameters runs. OnRectTransformDimensionsChange checks it to
    /// initialize lazily.
    /// </summary>
    RectTransform RectTransform;
    Canvas Canvas;
    
    // Layout Parameters
    bool childControlWidth;
    bool childControlHeight;
    bool childForceExpandHeight;
    bool childForceExpandWidth;
    RectOffset padding;
    float spacing;
    TextAnchor childAlignment;

    protected override void Awake()
    {
        // The assignment sits inside the condition, and Unity's component-to-bool conversion is
        // false when no group exists. Settings are therefore captured only if the object starts
        // with a layout group.
        if ((CurrentLayout = GetComponent<HorizontalOrVerticalLayoutGroup>()))
        {
            GetParameters(CurrentLayout);
        }

        // Applies the width rule once at startup so the layout matches the initial size.
        OnRectTransformDimensionsChange();
    }

    private void InitParameters()
    {
        // Captures settings from whichever group is present now.
        CurrentLayout = GetComponent<HorizontalOrVerticalLayoutGroup>();
        if (CurrentLayout)
        {
            GetParameters(CurrentLayout);
        }
        RectTransform = GetComponent<RectTransform>();
        Canvas = GetComponentInParent<Canvas>();
    }

    void OnRectTransformDimensionsChange()
    {
        if(RectTransform == null)
        {
            InitParameters();
        }

        Width = RectTransform.rect.width;
        Height = RectTransform.rect.height;

        if (Width > ThresholdWidth)
        {
            SetState(LayoutState.Horizontal);
        }

        else
        {
            SetState(LayoutState.Vertical);
        }
    }

    public void SwitchToHorizontal()
    {
        if (CurrentLayout)
        {
            // DestroyImmediate removes the old group before the new one is added, instead of at
            // the end of the frame as Destroy would.
            DestroyImmediate(CurrentLayout);
        }

        var layoutGroup = gameObject.AddComponent<HorizontalLayoutGroup>();
        // If no group existed when settings were captured, the new group receives the fields'
        // default values.
        SetParameters(layoutGroup);
        CurrentLayout = layoutGroup;
    }

    public void SwitchToVertical()
    {
        if (CurrentLayout)
        {
            DestroyImmediate(CurrentLayout);
        }

        var layoutGroup = gameObject.AddComponent<VerticalLayoutGroup>();
        SetParameters(layoutGroup);
        CurrentLayout = layoutGroup;
    }

    void GetParameters(HorizontalOrVerticalLayoutGroup layoutGroup)
    {
        childControlWidth = layoutGroup.childControlWidth;
        childControlHeight = layoutGroup.childControlHeight;
        childForceExpandHeight = layoutGroup.childForceExpandHeight;
        childForceExpandWidth = layoutGroup.childForceExpandWidth;
        padding = layoutGroup.padding;
        spacing = layoutGroup.spacing;
        childAlignment = layoutGroup.childAlignment;
    }

    void SetParameters(HorizontalOrVerticalLayoutGroup layoutGroup)
    {
        layoutGroup.childControlWidth = childControlWidth;
        layoutGroup.childControlHeight = childControlHeight;
        layoutGroup.childForceExpandHeight = childForceExpandHeight;
        layoutGroup.childForceExpandWidth = childForceExpandWidth;
        layoutGroup.padding = padding;
        layoutGroup.spacing = spacing;
        layoutGroup.childAlignment = childAlignment;
    }

    public void SetState(LayoutState newState)
    {
        // Anything that is not a HorizontalLayoutGroup counts as vertical, including having no
        // group at all. With no group and a narrow width, nothing is added.
        var currentState = LayoutState.Vertical;
        if(CurrentLayout is HorizontalLayoutGroup)
        {
            currentState = LayoutState.Horizontal;
        }

        if (currentState != newState)
        {
            switch (newState)
            {
                case LayoutState.Horizontal:
                    SwitchToHorizontal();
                    break;
                case LayoutState.Vertical:
                    SwitchToVertical();
                    break;
                default:
                    break;
            }
        }
    }
}
