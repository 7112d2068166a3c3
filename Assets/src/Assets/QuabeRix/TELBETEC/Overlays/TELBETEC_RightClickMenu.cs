/*
 * Drives a context menu built from ready-made text buttons. SetRightClickMenu fills the first N
 * buttons with labels and hides the rest. It then sizes the panel to N button heights, places it
 * at the target point, keeps it on screen and shows it. Clicking a button passes that button's
 * index to the caller's callback and closes the menu. While the menu is shown, Update closes it on
 * a left click outside the panel. It also closes when the left button is held outside the panel
 * and the world-space mouse is more than 20 units from where the menu was placed. Init must run
 * first.
 */
using System;
using Assets.QuabeRix.TELBETEC.Buttons;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.Scripts;
using Castle.Core.Internal;
using UnityEngine;
using Assets.QuabeRix.TELBETEC.Overlays;


namespace Assets.QuabeRix.TELBETEC.Overlays
{
	public class TELBETEC_RightClickMenu : MonoBehaviour
	{
		private const float MAX_RIGHT_MOUSE_DISTANCE_BEFORE_DISABLE = 20f;

		[SerializeField] private TELBETEC_ColumnTextButton[] _buttons;

		private Action<int> _buttonSelectedAction;
		private RectTransform _menuRect;
		private CameraStack _cameraStack;
		private Vector3 _lastTargetPosition;

		public void Init()
		{
			_cameraStack = FindObjectOfType<CameraStack>();
			_menuRect = GetComponent<RectTransform>();

			// Each button is given its array index, and that index is what reaches the caller's
			// callback.
			for ( int i = 0; i < _buttons.Length; i++ )
			{
				_buttons[i].Init( i, UserClickedButton );
			}

			DisableMenu();
		}

		public void SetRightClickMenu( string[] labels, Action<int> buttonClickedAction, Vector3 targetPosition )
		{
			// Empty labels or a missing callback leave the menu as it was.
			if ( labels.IsNullOrEmpty() || buttonClickedAction == null )
				return;
			
			transform.position = targetPosition;

			SetAndDisplayButtonsWithLabels( labels );
			AdjustRectSize( labels.Length );
			SetPosition( targetPosition );
			
			_buttonSelectedAction = buttonClickedAction;

			gameObject.SetActive( true );
		}

		private void SetPosition( Vector3 targetPosition )
		{
			_lastTargetPosition = targetPosition;
			transform.position = targetPosition;
			
			OverlayOffscreenAdjuster.AdjustOverlayPositionIfOffscreen( _menuRect, _cameraStack.GetSceneCamera() );
		}

		public void DisableMenu()
		{
			_buttonSelectedAction = null;
			gameObject.SetActive( false );
		}

		private void UserClickedButton( int index )
		{
			// The callback runs before DisableMenu sets it to null and hides the menu.
			_buttonSelectedAction?.Invoke( index );
			DisableMenu();
		}

		private void SetAndDisplayButtonsWithLabels( string[] labels )
		{
			for ( int i = 0; i < _buttons.Length; i++ )
			{
				if ( i >= labels.Length )
				{
					_buttons[i].gameObject.SetActive( false );
				}
				else
				{
					_buttons[i].SetText( labels[i] );
					_buttons[i].gameObject.SetActive( true );
				}
			}
		}

		private void AdjustRectSize( int buttonCount )
		{
			// Assumes at least one button and that every button has the first one's height; for
			// example, 3 labels at a height of 30 give a panel 90 units tall.
			float buttonHeight = _buttons[0].GetButtonHeight();
			_menuRect.sizeDelta = new Vector2( _menuRect.sizeDelta.x, buttonHeight * buttonCount );
		}

		private void Update()
		{
			if ( !gameObject.activeInHierarchy )
				return;

			if ( _cameraStack == null )
				return;

			DisableWithOutsideClick();
			DisableWithActionFarFromMenu();
		}

		private void DisableWithOutsideClick()
		{
			if ( !Input.GetMouseButtonDown( 0 ) )
				return;

			if ( _cameraStack.MouseIsInRect( _menuRect ) )
				return;

			DisableMenu();
		}
		
		public bool MouseIsInMenuRect()
		{
			return gameObject.activeInHierarchy && _cameraStack.MouseIsInRect( _menuRect );
		}

		private void DisableWithActionFarFromMenu()
		{
			if ( !Input.GetMouseButton( 0 ) )
				return;

			if( _cameraStack.MouseIsInRect( _menuRect ) )
				return;

			// Both positions are in world space, so the limit of 20 is a world distance, not a
			// number of pixels.
			float distance = Vector3.Distance( _cameraStack.GetMouseScreenToWorldConversion(), _lastTargetPosition );
			if ( distance > MAX_RIGHT_MOUSE_DISTANCE_BEFORE_DISABLE )
				DisableMenu();
		}
	}
}
