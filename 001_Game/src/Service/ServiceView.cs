/*
 * Wraps the service panel's prefab. The constructor finds the close, two service and send buttons
 * and the message input under Content, and forwards each click to a public callback that the owner
 * assigns. Send passes the input's current text, ClearEdit empties the input, and
 * SetBtnService2Active shows or hides the second service button.
 */
using System;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Service
{
    public class ServiceView : UIView
    {

        public Action OnCloseClick;
        public Action OnService1Click;
        public Action OnService2Click;
        public Action<string> OnSendClick;

        private InputField _editMessage;
        private Button _btnService2;

        public ServiceView(RectTransform transform) : base(transform)
        {
            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                OnCloseClick?.Invoke();
            });

            Button btnService1 = transform.Find("Content/BtnService1").GetComponent<Button>();
            btnService1.onClick.AddListener(() =>
            {
                OnService1Click?.Invoke();
            });

            _btnService2 = transform.Find("Content/BtnService2").GetComponent<Button>();
            _btnService2.onClick.AddListener(() =>
            {
                OnService2Click?.Invoke();
            });

            Button btnSend = transform.Find("Content/BtnSend").GetComponent<Button>();
            btnSend.onClick.AddListener(() =>
            {
                // The send listener reads _editMessage only when the button is clicked. The
                // constructor has finished by then, so assigning the field below it still works.
                OnSendClick?.Invoke(_editMessage.text);
            });

            _editMessage = transform.Find("Content/InputMessage").GetComponent<InputField>();
        }

        public void ClearEdit()
        {
           _editMessage.text=string.Empty;
        }

        public void SetBtnService2Active(bool active)
        {
            _btnService2.transform.gameObject.SetActive(active);
        }
    }
}
