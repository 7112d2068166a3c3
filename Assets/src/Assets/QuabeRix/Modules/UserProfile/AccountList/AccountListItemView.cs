/*
 * Fills one list row from a UserAccount and wires its two buttons to the caller's callbacks. Setup
 * can run again on the same row: it builds any missing children first and then replaces the old
 * click handlers.
 */
using System;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.UserProfile.AccountList
{
    /// <summary>
    /// One row of the account list: the account's name and e-mail on a button that picks it, and a
    /// "more" button for its options.
    /// </summary>
    public class AccountListItemView : MonoBehaviour
    {
        [SerializeField] private Button _selectButton;
        [SerializeField] private Text _name;
        [SerializeField] private Text _email;
        [SerializeField] private Button _moreButton;

        public string AccountName { get; private set; }

        public void Setup(UserAccount account, Action<string> onSelected, Action<string> onMore, bool showMore)
        {
            AccountName = account.Username;
            // A reference set in the Inspector is kept. Otherwise a plain child object with that
            // component is created under this row, so the text and handler code below always has a
            // target.
            _selectButton = _selectButton ?? CreateChild<Button>("Select");
            _name = _name ?? CreateChild<Text>("Name");
            _email = _email ?? CreateChild<Text>("Email");
            _moreButton = _moreButton ?? CreateChild<Button>("More");

            // An empty or missing display name, or a missing Config, falls back to the username. A
            // missing e-mail shows as blank text.
            _name.text = string.IsNullOrEmpty(account.Config?.DisplayName) ? account.Username : account.Config.DisplayName;
            _email.text = account.Config?.Email ?? string.Empty;
            // Clearing the old listeners first keeps a reused row from calling both its old and
            // its new callbacks on one click.
            _selectButton.onClick.RemoveAllListeners();
            // The lambda reads AccountName when the button is clicked, so it reports the username
            // set by the latest Setup.
            _selectButton.onClick.AddListener(() => onSelected?.Invoke(AccountName));
            _moreButton.onClick.RemoveAllListeners();
            _moreButton.onClick.AddListener(() => onMore?.Invoke(AccountName));
            _moreButton.gameObject.SetActive(showMore);
        }

        private T CreateChild<T>(string childName) where T : Component
        {
            var child = new GameObject(childName);
            // Passing false keeps the new child's local position, rotation and scale as they are,
            // so it sits at the row's origin rather than keeping a world placement.
            child.transform.SetParent(transform, false);
            return child.AddComponent<T>();
        }
    }
}
