/*
 * Repositions the TopAnchor and BottomAnchor panels when the window resize controller raises its
 * max or min event. After moving them, it queues a layout rebuild for the end of the frame. Start
 * subscribes both handlers to WindowResizeController.instance, so that instance must exist by
 * then. Both handlers apply the same values, splitting the parent vertically: the bottom panel
 * gets anchors 0 to 0.4 and the top panel 0.41 to 1, at full width. DirtyLater allows at most one
 * pending DoDirtyLater coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResizeController : UIBehaviour
{
    public float INDENT_PADDING = 20;
    public float PANEL_MIN_SIZE = 300;

    public RectTransform TopAnchor;
    public RectTransform BottomAnchor;
    public RectTransform LeftAnchor;

    private const float SET_MIN_BOTTOM_ANCHORMIN_X = 0f;
    private const float SET_MIN_BOTTOM_ANCHORMIN_Y = 0f;
    private const float SET_MIN_TOP_ANCHORMIN_X = 0f;
    /// <summary>
    /// Anchor values are fractions of the parent rect, so the gap between 0.40 and 0.41 leaves a 1%
    /// strip between the two panels.
    /// </summary>
    private const float SET_MIN_TOP_ANCHORMIN_Y = 0.41f;
    private const float SET_MIN_BOTTOM_ANCHORMAX_X = 1f;
    private const float SET_MIN_BOTTOM_ANCHORMAX_Y = 0.4f;
    private const float SET_MIN_TOP_ANCHORMAX_X = 1f;
    private const float SET_MIN_TOP_ANCHORMAX_Y = 1f;
    private const float SET_MAX_BOTTOM_ANCHORMIN_X = 0f;
    private const float SET_MAX_BOTTOM_ANCHORMIN_Y = 0f;
    private const float SET_MAX_TOP_ANCHORMIN_X = 0f;
    private const float SET_MAX_TOP_ANCHORMIN_Y = 0.41f;
    private const float SET_MAX_BOTTOM_ANCHORMAX_X = 1f;
    private const float SET_MAX_BOTTOM_ANCHORMAX_Y = 0.4f;
    private const float SET_MAX_TOP_ANCHORMAX_X = 1f;
    private const float SET_MAX_TOP_ANCHORMAX_Y = 1f;

    private const string TOP_ANCHOR = "TopAnchor";
    private const string BOTTOM_ANCHOR = "BottomAnchor";
    private const string LEFT_ANCHOR = "LeftAnchor";

    private bool disableResize;

    protected override void Start()
    {
        if (!disableResize)
        {
            WindowResizeController.instance.windowMaxResizeEvent += setMaxHorizontalForm;
            WindowResizeController.instance.windowMinResizeEvent += setMinHorizontalForm;
        }
        else
        {
            Debug.LogError("There was a problem in ResizeController, its events will be disabled for this session");
        }
    }

    void setMaxHorizontalForm()
    {
        UpdateIndentWidth();

        // With anchors spanning a region, a zero sizeDelta makes the rect fill exactly that anchor
        // region.
        BottomAnchor.sizeDelta = Vector2.zero;
        BottomAnchor.anchorMin = new Vector2(SET_MAX_BOTTOM_ANCHORMIN_X, SET_MAX_BOTTOM_ANCHORMIN_Y);
        BottomAnchor.anchorMax = new Vector2(SET_MAX_BOTTOM_ANCHORMAX_X, SET_MAX_BOTTOM_ANCHORMAX_Y);
        BottomAnchor.anchoredPosition = Vector2.zero;

        // A y of -100 makes the top panel 100 units shorter than its anchor band. Where that trim
        // falls depends on the pivot.
        TopAnchor.sizeDelta = new Vector2(0, -100);
        TopAnchor.anchorMin = new Vector2(SET_MAX_TOP_ANCHORMIN_X, SET_MAX_TOP_ANCHORMIN_Y);
        TopAnchor.anchorMax = new Vector2(SET_MAX_TOP_ANCHORMAX_X, SET_MAX_TOP_ANCHORMAX_Y);
        TopAnchor.anchoredPosition = Vector2.zero;

        DirtyLater();
    }

    void setMinHorizontalForm()
    {
        UpdateIndentWidth();

        BottomAnchor.sizeDelta = new Vector2(0, 0);
        // This also uses the SET_MAX constants, so it produces the same layout as
        // setMaxHorizontalForm.
        BottomAnchor.anchorMin = new Vector2(SET_MAX_BOTTOM_ANCHORMIN_X, SET_MAX_BOTTOM_ANCHORMIN_Y);
        BottomAnchor.anchorMax = new Vector2(SET_MAX_BOTTOM_ANCHORMAX_X, SET_MAX_BOTTOM_ANCHORMAX_Y);
        BottomAnchor.anchoredPosition = new Vector2(0, 0);

        TopAnchor.sizeDelta = new Vector2(0, -100);
        TopAnchor.anchorMin = new Vector2(SET_MAX_TOP_ANCHORMIN_X, SET_MAX_TOP_ANCHORMIN_Y);
        TopAnchor.anchorMax = new Vector2(SET_MAX_TOP_ANCHORMAX_X, SET_MAX_TOP_ANCHORMAX_Y);
        TopAnchor.anchoredPosition = new Vector2(0, 0);

        DirtyLater();
    }

    /// <summary>
    /// While a coroutine is waiting for the end of the frame, further calls start nothing, so
    /// several calls in one frame collapse into one rebuild.
    /// </summary>
    private bool doingDirtyLater = false;
    public void DirtyLater()
    {
        // StartCoroutine cannot run on an inactive object, so requests made while inactive are
        // dropped rather than deferred.
        if (!this.isActiveAndEnabled)
            return;
        if (!doingDirtyLater)
            StartCoroutine(DoDirtyLater());
    }
    IEnumerator DoDirtyLater()
    {
        doingDirtyLater = true;
        yield return new WaitForEndOfFrame();
        // The flag is cleared before marking, so any DirtyLater call after this point schedules a
        // fresh rebuild.
        doingDirtyLater = false;

        // MarkLayoutForRebuild queues a rebuild of the layout containing each rect instead of
        // rebuilding immediately.
        LayoutRebuilder.MarkLayoutForRebuild(BottomAnchor);
        LayoutRebuilder.MarkLayoutForRebuild(TopAnchor);
    }

    float indentWidth;
    void UpdateIndentWidth()
    {
        // For example, a PANEL_MIN_SIZE of 300 gives -150.
        indentWidth = (PANEL_MIN_SIZE) * -.5f;
    }
}
