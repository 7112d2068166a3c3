/*
 * Binds one row of the mobile dive list to its model. The row's Button reports the model on click,
 * each assigned Text gets its matching model string, and the icon takes the model's image when one
 * is given. A row can be initialized again with another model.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class DiveListItemView : MonoBehaviour
    {
        public MobileDiveListItemModel MobileDiveListModel;

        public Text DiveNumberText;
        public Text DateText;
        public Text ModeText;
        public Text DepthText;
        public Text LengthText;
        public Text DiveComputerName;

        public Graphic ItemIcon;

        public MaterialRipple ItemRipple;
        public RectTransform RectTransform;


        public void Initialize(MobileDiveListItemModel itemModel, System.Action<MobileDiveListItemModel> onItemClick)
        {
            this.MobileDiveListModel = itemModel;
            var diveItemButton = this.GetComponent<Button>();
            // Old listeners are removed first, so a reused row reports only its latest model on
            // click.
            diveItemButton.onClick.RemoveAllListeners();
            diveItemButton.onClick.AddListener(() => { onItemClick(itemModel); });

            this.SetText(DiveNumberText, itemModel.DiveNumberText);
            this.SetText(DateText, itemModel.TopLeftText);
            this.SetText(ModeText, itemModel.TopRightText);
            this.SetText(DepthText, itemModel.BottomLeftText);
            this.SetText(LengthText, itemModel.BottomRightText);
            this.SetText(DiveComputerName, itemModel.DiveComputerNameText);

            if (this.ItemIcon == null)
            {
                return;
            }

            // With no image data, the icon keeps whatever it showed before.
            if (itemModel.ImageData != null)
            {
                this.ItemIcon.SetImage(itemModel.ImageData);
            }
        }

        public void SetText(Text text, string str)
        {
            // A Text reference left unassigned is skipped.
            if (text == null)
            {
                return;
            }

            text.text = str;
        }
    }
}
