/*
 * Binds one ConsoleCommand to a prefab instance. BuildView reparents the instance, fills the title
 * and description texts and shows it. It then makes the button call the command's Invoker with
 * that same command.
 */
using QuabeRix.TELBETEC.Widgets;
using UnityEngine;
using UnityEngine.UI;

#nullable enable

namespace QuabeRix.Modules.SWCConsole
{
	public class CommandView : MonoBehaviour
	{
		[SerializeField] Button _button = null!;
		[SerializeField] Text _title = null!;
		[SerializeField] Text _description = null!;

		public void BuildView(ConsoleCommand command, GameObject parent)
		{
			this.gameObject.transform.SetParent(parent.transform);
			this.gameObject.transform.localScale = Vector3.one;

			_title.text = command.Command;
			_description.text = command.Description;

			gameObject.SetActive(true);
			// Clearing old listeners first means a view that is built again runs only the newest
			// command.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() => {
				command.Invoker?.Invoke(command);
			});
		}
	}
}
