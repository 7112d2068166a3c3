/*
 * Builds one row per account under the content transform, sorted by name without regard to case,
 * and passes row clicks on to two reassignable callbacks. SetProfileData replaces the accounts and
 * rebuilds the rows. RemoveUser only drops the entry, so UpateContent must follow before the rows
 * match it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.UserProfile.AccountList;
using RalbeVia;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile.AccountList
{
    /// <summary>
    /// Lists accounts by name, one row each; picking a row reports its account name through
    /// OnUserSelected, its "more" button through OnMoreUserSelected.
    /// </summary>
    public class AccountListController : MonoBehaviour
    {
        [SerializeField] private RectTransform _content;

        public Action<string> OnUserSelected;
        public Action<string> OnMoreUserSelected;
        public bool ShowMoreRightIcon;

        private Dictionary<string, UserAccount> _accounts = new Dictionary<string, UserAccount>();

        /// <summary>
        /// Sorted case-insensitively; names that differ only in case keep their dictionary order,
        /// because OrderBy is stable.
        /// </summary>
        public IEnumerable<string> ListedAccountNames => _accounts.Keys.OrderBy(name => name, StringComparer.OrdinalIgnoreCase);

        public void SetProfileData(Dictionary<string, UserAccount> accounts)
        {
            // A copy, so later changes to the caller's dictionary do not reach the list.
            _accounts = new Dictionary<string, UserAccount>(accounts);
            UpateContent();
        }

        public void RemoveUser(string accountName)
        {
            _accounts.Remove(accountName);
        }

        public void UpateContent()
        {
            // Falls back to this object's own transform when no content is assigned. Every
            // existing child is destroyed before the rows are rebuilt.
            var parent = _content != null ? (Transform)_content : transform;
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
            foreach (var accountName in ListedAccountNames)
            {
                var row = new GameObject(accountName);
                row.transform.SetParent(parent, false);
                // Each row is a new GameObject named after the account and carrying an
                // AccountListItemView. Its callbacks read the fields at click time, so
                // OnUserSelected and OnMoreUserSelected can change after the rows exist.
                row.AddComponent<AccountListItemView>().Setup(_accounts[accountName],
                    name => OnUserSelected?.Invoke(name),
                    name => OnMoreUserSelected?.Invoke(name),
                    ShowMoreRightIcon);
            }
        }
    }
}
