/*
 * A passive view for real-name binding. The constructor finds widgets under "Content" and wires
 * the close, code, bind and change buttons to the presenter. It also exposes simple setters and
 * getters for the fields. There are two panels: NodeConfirm shows read-only labels and
 * NodeNotConfirm holds the input fields and the code button. SetConfirm switches between them,
 * while all decisions stay with the presenter.
 */
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.RealConfirm
{
    public class RealConfirmView : UIView
    {
        private IRealConfirmPresenter presenter;
        private InputField _editAliAccount;
        private InputField _editName;
        private InputField _editPhoneNumber;
        private InputField _editCode;
        private Text _labelCode;
        private Button _btnCode;
        private GameObject _objConfirm;
        private GameObject _objNotConfirm;
        private Text _textAliAccount;
        private Text _textName;
        private Text _textPhoneNumber;
        public RealConfirmView(RectTransform transform): base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                // The presenter is bound after construction, so every button handler ignores
                // clicks until BindPresenter has run.
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
            });
            // Kept as a field because the countdown changes both whether it can be clicked and
            // whether it is visible.
            _btnCode = this.transform.Find("Content/NodeNotConfirm/BtnCode").GetComponent<Button>();
            _btnCode.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCodeClick();
                }
            });
            var btnBind = this.transform.Find("Content/NodeNotConfirm/BtnBind").GetComponent<Button>();
            btnBind.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnBindClick();
                }
            });
            var btnChange = this.transform.Find("Content/NodeConfirm/BtnChange").GetComponent<Button>();
            btnChange.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnChangeClick();
                }
            });
            // The input fields belong to the unconfirmed panel; the labels found below belong to
            // the confirmed panel.
            _editAliAccount = this.transform.Find("Content/NodeNotConfirm/EditAccount").GetComponent<InputField>();
            _editPhoneNumber = this.transform.Find("Content/NodeNotConfirm/EditTelephone").GetComponent<InputField>();
            _editName = this.transform.Find("Content/NodeNotConfirm/EditName").GetComponent<InputField>();
            _editCode = this.transform.Find("Content/NodeNotConfirm/EditCode").GetComponent<InputField>();
            _labelCode = this.transform.Find("Content/NodeNotConfirm/LabelTime").GetComponent<Text>();

            _objConfirm = transform.Find("Content/NodeConfirm").gameObject;
            _objNotConfirm = transform.Find("Content/NodeNotConfirm").gameObject;
            _textAliAccount = this.transform.Find("Content/NodeConfirm/LabelAccount").GetComponent<Text>();
            _textPhoneNumber = this.transform.Find("Content/NodeConfirm/LabelTelephone").GetComponent<Text>();
            _textName = this.transform.Find("Content/NodeConfirm/LabelName").GetComponent<Text>();
        }
        
        public void BindPresenter(IRealConfirmPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// Exactly one of the two panels is visible at any time.
        /// </summary>
        public void SetConfirm(bool isConfirm)
        {
            _objConfirm.gameObject.SetActive(isConfirm);
            _objNotConfirm.gameObject.SetActive(!isConfirm);
        }

        public void SetAliAccount(string value)
        {
            _textAliAccount.text = value;
        }

        /// <summary>
        /// The SetEdit setters fill input fields in the form, while the plain setters fill the
        /// read-only labels of the confirmed panel.
        /// </summary>
        public void SetEditAliAccount(string value)
        {
            _editAliAccount.text = value;
        }

        public void SetTelephone(string value)
        {
            _textPhoneNumber.text = value;
        }

        public void SetEditTelephone(string value)
        {
            _editPhoneNumber.text = value;
        }

        public void SetName(string value)
        {
            _textName.text = value;
        }

        public void SetEditName(string value)
        {
            _editName.text = value;
        }

        public void SetBtnCodeEnable(bool enable)
        {
            _btnCode.interactable = enable;
        }

        /// <summary>
        /// With active true the countdown label replaces the code button; with false the button
        /// returns and the label hides but keeps the given text.
        /// </summary>
        public void SetCodeLabel(bool active, string value)
        {
            _labelCode.gameObject.SetActive(active);
            _btnCode.gameObject.SetActive(!active);
            _labelCode.text = value;
        }

        /// <summary>
        /// The getters return the raw field text without trimming; all checks happen in the
        /// presenter.
        /// </summary>
        public string GetPhoneNumber()
        {
            return _editPhoneNumber.text;
        }

        public string GetAliAccount()
        {
            return _editAliAccount.text;
        }

        public string GetName()
        {
            return _editName.text;
        }

        public string GetCode()
        {
            return _editCode.text;
        }
    }
}
