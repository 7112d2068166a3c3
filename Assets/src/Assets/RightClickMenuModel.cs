/*
 * Holds one private action name for a right-click menu entry.
 */
using Assets;


namespace Assets
{
	internal class RightClickMenuModel
	{

		string actionName;
	}
}
