/*
 * Animates one RectTransform's anchorMin and another's anchoredPosition toward stored targets,
 * then fires FinishedResizeAction once. Expand restarts the timer, while Shrink only stores a
 * target that moves while a timer started by Expand runs.
 */
using System;
using UnityEngine;

public class ExpandController : MonoBehaviour
{
    public bool isExpanded = false;
    public RectTransform expandingObject;
    public RectTransform HidingObject;
    private float duration = 1f;
    private float t = 1f;
    private Vector2 targetHidingVector2;
    private Vector2 targetVector2;
    public Action FinishedResizeAction = null;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Expand(RectTransform anchorMinTarget)
    {
        t = 0;
        targetVector2 = anchorMinTarget.anchorMin;
        isExpanded = false;

    }

    public void Shrink(RectTransform anchorPositionTarget)
    {
        targetHidingVector2 = anchorPositionTarget.anchoredPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (expandingObject == null || HidingObject == null)
        {
            return;
        }

        if (t < 1f)
        {
            // Lerping from the current value with a growing t eases in; for example, at t 0.5 the
            // remaining gap halves that frame.
            expandingObject.anchorMin = Vector2.Lerp(expandingObject.anchorMin, targetVector2, t);
            HidingObject.anchoredPosition = Vector2.Lerp(HidingObject.anchoredPosition, targetHidingVector2, t);
            t += Time.deltaTime / duration;
        }
        else
        {
            // Since t starts at 1, the first Update fires the action without any Expand call.
            if (!isExpanded)
            {
                FinishedResizeAction?.Invoke();
                isExpanded = true;
            }
        }
    }
}
