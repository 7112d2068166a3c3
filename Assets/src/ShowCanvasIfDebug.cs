/*
 * Hides the referenced canvas at Start, with no condition checked.
 */
using UnityEngine;

public class ShowCanvasIfDebug : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    void Start()
    {
        _canvas.enabled = false;
    }
}
