/*
 * A clickable banner with a title, border and base image that scales in and out through a scale
 * animator. Start snaps it to _startScale, wires the button to OnBannerClicked and applies the
 * three ColourItem colours. Show animates from start to end scale over _animTimeSeconds and can
 * replace the title; Hide runs the same animation in reverse.
 */
using System;
using Assets.Scripts.Graph.Styles.Scriptables;
using Assets.QuabeRix.TELBETEC.Animators;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets.Banner
{
	public class Banner : MonoBehaviour
	{
		[SerializeField]
		private Text _title;
		[SerializeField]
		private Button _button;
		[SerializeField]
		private Image _border;
		[SerializeField]
		private Image _base;

		[SerializeField]
		private Vector3 _startScale = new Vector3(0,0,0);
		[SerializeField]
		private Vector3 _endScale = new Vector3(1,1,1);
		[SerializeField]
		private TELBETEC_ScaleAnimator _scaleAnimator;
		[SerializeField]
		private float _animTimeSeconds = 0.6f;
		[SerializeField]
		private ColourItem _colourBorder;
		[SerializeField]
		private ColourItem _colourBase;
		[SerializeField]
		private ColourItem _colourText;

		public Action OnBannerClicked;

		private void Awake()
		{

		}

		private void Start()
		{
			// Uses the same arguments as Hide with zero time, so the banner begins collapsed (zero
			// scale by default) until Show.
			_scaleAnimator.AnimateScale(_endScale, _startScale, 0);

			// The lambda reads OnBannerClicked at click time, so handlers assigned after Start
			// still get clicks.
			_button.onClick.AddListener(() => { OnBannerClicked?.Invoke();});
			// These inspector colours overwrite any colours set through SetColours before Start.
			SetColours(_colourBorder.Colour, _colourBase.Colour, _colourText.Colour);
		}

		public void SetTextColour(Color colour)
		{
			_title.color = colour;
		}

		public void SetBorderColour(Color colour)
		{
			_border.color = colour;
		}

		public void SetBaseColour(Color colour)
		{
			_base.color = colour;
		}

		public void SetColours(Color colourBorder, Color colourBase, Color colourText )
		{
			SetBorderColour(colourBorder);
			SetBaseColour(colourBase);
			SetTextColour(colourText);
		}

		public void SetTitle(string title)
		{
			_title.text = title;
		}

		public void Show(string title=null)
		{
			// Null keeps the current title, while an empty string clears it.
			if (title != null)
			{
				_title.text = title;
			}
			_scaleAnimator.AnimateScale(_startScale, _endScale, _animTimeSeconds);
		}

		public void Hide()
		{
			_scaleAnimator.AnimateScale(_endScale, _startScale, _animTimeSeconds);
		}
	} 
}
