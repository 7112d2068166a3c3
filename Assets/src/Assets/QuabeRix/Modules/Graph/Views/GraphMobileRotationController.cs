/*
 * Moves a graph between its normal place in the layout and a landscape full-screen container when
 * either of two buttons is pressed. Entering full screen forces landscape if needed and waits for
 * the end of the frame. It then shows the container, gathers all toggles from their rows into one
 * parent, and moves and stretches the graph into the full-screen parent. Leaving restores the
 * saved orientation and reverses each step. The parent captured in Awake is where the graph
 * returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.VectrocityOxyplot.PlotView;
using Assets.QuabeRix.Modules.Graph.Views;

namespace Assets.QuabeRix.Modules.Graph.Views
{
	public class GraphMobileRotationController : MonoBehaviour
	{
		[SerializeField] private VectrocityPlotView _vectrocityPlotView;
		
		[SerializeField] private GameObject[] _toggleRows;
		
		[SerializeField] private Transform _fullScreenGraphContainer;
		[SerializeField] private Transform _fullScreenGraphParent;
		[SerializeField] private Transform _fullScreenToggleParent;
		[SerializeField] private Button _fullScreenButton;
		[SerializeField] private Button _portraitScreenButton;
		
		private Transform _initialGraphParent;
		
		private RectTransform _rectTransform;

		private void Awake()
		{
			_initialGraphParent = transform.parent;
			// GetComponentInParent checks this object first, then its ancestors.
			_rectTransform = GetComponentInParent<RectTransform>();
			SetRotationListeners();
		}

		private void SetRotationListeners()
		{
			// If either button is missing, no listeners are added and the view cannot switch
			// modes.
			if (!_fullScreenButton || !_portraitScreenButton)
			{
				return;
			}
			_fullScreenButton.onClick.AddListener(FullscreenModeAsync);
			_portraitScreenButton.onClick.AddListener(ExitFullScreenModeAsync);
		}

		private async void FullscreenModeAsync()
		{
			if (Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
			var yieldInstruction = new WaitForEndOfFrame();
			await yieldInstruction;
			_fullScreenGraphContainer.gameObject.SetActive(true);
			MoveTogglesToSingleParent();
			_rectTransform.SetParent(_fullScreenGraphParent);
			ResetAnchors();
			_vectrocityPlotView.SetMobileFullScreenMode();
			_vectrocityPlotView.RefreshTracker();
		}

		private void MoveTogglesToSingleParent()
		{
			foreach (var toggleRow in _toggleRows)
			{
				var initialCount = toggleRow.transform.childCount;
				// The count is read once because each move removes a child, so index 0 always
				// holds the next toggle to move.
				for (int i = 0; i < initialCount; i++)
				{
					toggleRow.transform.GetChild(0).SetParent(_fullScreenToggleParent);
				}
			}
		}

		private async void ExitFullScreenModeAsync()
		{
			Screen.orientation = (ScreenOrientation)Settings.MobileDeviceOrientation;
			var yieldInstruction = new WaitForEndOfFrame();
			await yieldInstruction;
			_fullScreenGraphContainer.gameObject.SetActive(false);
			MoveTogglesToOriginalParent();
			_rectTransform.SetParent(_initialGraphParent);
			_rectTransform.transform.SetAsFirstSibling();
			ResetAnchors();
			_vectrocityPlotView.ExitMobileFullScreenMode();
			
			_vectrocityPlotView.RefreshTracker();
		}

		private void MoveTogglesToOriginalParent()
		{
			var count = _fullScreenToggleParent.transform.childCount;
			// Toggles return in order from the front: the first four go to the first row, the next
			// four to the second, and up to eight more to the third, each only if that row exists.
			// For example, ten toggles split 4, 4, 2.
			for (int i = 0; i < count; i++)
			{
				if (i < 4 && _toggleRows.Length > 0)
				{
					_fullScreenToggleParent.transform.GetChild(0).SetParent(_toggleRows[0].transform);
				}
				else if (i < 8 && _toggleRows.Length > 1)
				{
					_fullScreenToggleParent.transform.GetChild(0).SetParent(_toggleRows[1].transform);
				}
				else if (i < 16 && _toggleRows.Length > 2)
				{
					_fullScreenToggleParent.transform.GetChild(0).SetParent(_toggleRows[2].transform);
				}
			}
		}

		/// <summary>
		/// Stretches the graph to fill its new parent exactly, using full anchors with no size or
		/// position offset.
		/// </summary>
		private void ResetAnchors()
		{
			_rectTransform.anchorMin = Vector2.zero;
			_rectTransform.anchorMax = Vector2.one;
			_rectTransform.sizeDelta = Vector2.zero;
			_rectTransform.anchoredPosition = Vector2.zero;
		}
	}
}
