/*
 * A ScriptableObject asset that holds the title, button labels, body, icon and flags of a
 * MaterialUI alert. Show opens the alert through DialogManager.ShowAlert and then applies the
 * asset's DestroyOnClose and IsModal flags to the returned dialog.
 */
using System;
using MaterialUI;
using UnityEngine;

namespace Assets.QuabeRix.Modules.DiveComputerPanels.DiveComputersView.Scripts {
    [CreateAssetMenu(menuName = "Tordefen/UI/Material Dialogues/Alert", fileName = "SO_DialogueData")]
    public class DialogueOpenMaterialPromptSO : ScriptableObject {
        public string Title;
        public string ConfirmButtonText;
        public string DismissButtonText;
        [TextArea(5, 20)] public string Body;
        public bool IsModal;
        public MaterialIconEnum MaterialIcon;
        public bool DestroyOnClose = true;

        public void Show() {
            // Opens the alert with no confirm or cancel callbacks.
            Show((Action) null, null);
        }

        public void Show(Action confirmAction, Action cancelAction) {
            // Each action is wrapped in a lambda that uses ?.Invoke, so pressing either button
            // does nothing extra when its action is null.
            var alert = DialogManager.ShowAlert(Body, () => { confirmAction?.Invoke(); }, ConfirmButtonText, Title, MaterialIconHelper.GetIcon(MaterialIcon), () => { cancelAction?.Invoke(); }, DismissButtonText);
            alert.destroyOnHide = DestroyOnClose;
            alert.isModal = IsModal;
        }
    }
}
