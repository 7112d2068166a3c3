using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using Assets;
using Assets.QuabeRix.Modules.GraphRender;

using EZObjectPools;

using QuabeRix;

using Crosstales.FB;

namespace Assets
{
	/// <remarks>
	/// VIew only deals with converting data from input, and calling the right functions with the right model data, and its also responsible for apply model data to visuals
	/// </remarks>
	internal class DiveListTableRightClickMenuView
	{
		RightClickMenuController rightClickMenuController;
		private bool showingRightClickMenu = false;
		private bool enableRightClick;
		public Dropdown rightClickMenu;
		public RectTransform RightClickMenuRectTransform;


		public void Initialize(List<string> optionsList)
		{
		}


		void OnRightClick(List<long> uids)
		{
			Vector3 rightClickMenuOffset = new Vector3(-125f, 45f, 0);
			// The menu's top-left is placed at the pointer's world position shifted by a fixed
			// offset, so it opens beside the cursor rather than under it.
			rightClickMenu.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + rightClickMenuOffset;
			rightClickMenu.Show();
			// Marks the menu as open; the selected uids are not used when positioning the menu.
			showingRightClickMenu = true;
		}
	}
}
