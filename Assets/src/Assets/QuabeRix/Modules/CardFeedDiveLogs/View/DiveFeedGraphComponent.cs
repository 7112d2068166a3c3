/*
 * Shows one dive card's graph area in one of three states: pending, rendered graph, or no graph
 * available. Init and UpdateDimensionCheck record the RawImage's laid-out size in GraphDimensions,
 * and the feed controller reads that size when it requests a render. The controller calls
 * SetIsPendingUpdate before the request and passes the three-argument SetPendingDone as the
 * completion callback. That callback only applies a result whose dive id still matches
 * CurrentDiveId.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender;
using Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender;
using CalraTo;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveFeedGraphComponent : MonoBehaviour
    {
        public RawImage GraphImage;

        public GameObject GraphObject;

        public GameObject PendingObject;

        public GameObject NoGraphAvailable;

        public RectTransform RectTransform;

        public MaterialUI.VectorImage PendingImage;

        [HideInInspector]
        public Vector2 GraphDimensions;

        public string CurrentDiveId;

        public void Init()
        {
            UpdateDimensionCheck();
        }

        public void UpdateDimensionCheck()
        {
            var rect = GraphImage.GetComponent<RectTransform>();
            var width = (int)rect.rect.width;
            var height = (int)rect.rect.height;

            // A non-positive width always aborts, but a non-positive height aborts only while no
            // width has been stored yet. On abort GraphDimensions keeps its previous values, for
            // example (0,0) on a fresh component.
            if (width <= 0 || (height <= 0 && GraphDimensions.x <= 0))
            {
                LogManager.Trace($"Unable to create render texture due to ui dimensions [w{width}:h{height}]", LogManager.LOGLEVEL.ERR);
                return;
            }

            GraphDimensions.x = width;
            GraphDimensions.y = height;
        }

        public void SetIsPendingUpdate()
        {
            GraphObject.SetActive(false);
            PendingObject.SetActive(true);

            NoGraphAvailable.SetActive(false);
        }

        public void SetPendingDone(string renderedDiveId, Texture texture, GraphDiveLogImageHelper.RenderRequestResult renderRequestResult)
        {
            // A recycled cell may now show another dive, so a render for the old dive is ignored
            // and the cell stays as it is.
            if (CurrentDiveId != renderedDiveId)
            {
                return;
            }

            if (renderRequestResult == GraphDiveLogImageHelper.RenderRequestResult.NoGraphAvailable)
            {
                PendingObject.SetActive(false);
                NoGraphAvailable.SetActive(true);
                return;
            }

            GraphImage.texture = texture;

            PendingObject.SetActive(false);
            GraphObject.SetActive(true);
        }

        /// <summary>
        /// This variant only swaps pending for graph and leaves the texture unchanged.
        /// </summary>
        public void SetPendingDone()
        {
            PendingObject.SetActive(false);
            GraphObject.SetActive(true);
        }
    }
}
