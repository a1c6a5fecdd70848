/*
 * Provides the view shared by the dialog presenters. It finds the message label and the OK and
 * Cancel buttons under fixed child paths and forwards their clicks to whichever IDialogPresenter
 * was set. For each dialog, the presenter sets the message and each button's visibility and label.
 */
using Game.Common.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Game.Dialog
{
    class DialogView : UIView
    {
        private Text label;
        private Button _btnOk;
        private Text _labelOk;
        private Button _btnCancel;
        private Text _labelCancel;
        private IDialogPresenter presenter;
        public DialogView(RectTransform transform) :base(transform)
        {
            label = this.transform.Find("Content/LabelContent").GetComponent<Text>();
            _btnOk = transform.Find("Content/BtnGroup/BtnOk").GetComponent<Button>();
            // Clicks that arrive before SetPresenter are ignored by the null check.
            _btnOk.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnOkClick();
                }
            });
            _labelOk = transform.Find("Content/BtnGroup/BtnOk/Label").GetComponent<Text>();

            _btnCancel = transform.Find("Content/BtnGroup/BtnCancel").GetComponent<Button>();
            _btnCancel.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCancelClick();
                }
            });
            _labelCancel = transform.Find("Content/BtnGroup/BtnCancel/Label").GetComponent<Text>();
        }

        public void SetPresenter(IDialogPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetOkBtn(bool active, string name = null)
        {
            _btnOk.gameObject.SetActive(active);
            // A null name resets the label to the default OK text, so a custom label from the
            // previous dialog does not carry over.
            if (name != null)
            {
                _labelOk.text = name;
            }
            else
            {
                _labelOk.text = "确定";
            }
        }

        /// <summary>
        /// Follows the same rule as SetOkBtn, with the default Cancel text.
        /// </summary>
        public void SetCancelBtn(bool active, string name = null)
        {
            _btnCancel.gameObject.SetActive(active);
            if (name != null)
            {
                _labelCancel.text = name;
            }
            else
            {
                _labelCancel.text = "取消";
            }
        }

        public void SetLabel(string content)
        {
            label.text = content;
        }
    }

}
