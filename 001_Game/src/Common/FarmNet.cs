/*
 * Static front for one SignalRNet instance, built lazily. The first use of the SignalRNet property
 * creates it, parents a new GameObject under FrameworkEngine's transform and passes that transform
 * to Init. Connect routes the instance's connect and close events to OnNetConnect and OnNetClose,
 * and the other members pass connection state, protocol names, data and handlers straight through.
 */
using System;
using UnityEngine;

namespace Game.Common
{
    public class FarmNet
    {
        //------------------------------------
        private static SignalRNet _SignalRNet;

        /// <summary>
        /// These are read when each event fires, so handlers may be assigned before or after
        /// Connect, and a null action is skipped.
        /// </summary>
        public static Action OnNetConnect;

        public static Action OnNetClose;

        static SignalRNet SignalRNet
        {
            get
            {
                if (_SignalRNet == null)
                {

                    _SignalRNet = new SignalRNet();

                    GameObject go = new GameObject(typeof(SignalRNet).Name);
                    go.transform.SetParent(Framework.Core.FrameworkEngine.Instance.transform);
                    _SignalRNet.Init(go.transform);
                }

                return _SignalRNet;
            }
        }

        public static String ConnectionId
        {
            get { return SignalRNet.ConnectionId; }
        }

        public static bool IsConnected
        {
            get { return SignalRNet.IsConnected; }
        }

        public static void Connect(string url)
        {
            // Reassigned on every Connect, replacing any callbacks set directly on the SignalRNet
            // instance.
            SignalRNet.OnNetConnect = OnSignalRNetConnect;
            SignalRNet.OnNetClose = OnSignalRNetClose;

            SignalRNet.Connect(url);
        }

        public static void Stop()
        {
            SignalRNet.Stop();
        }

        public static void SendData(string protocol, string data)
        {
            SignalRNet.SendData(protocol, data);
        }

        public static void Subscribe(string protocol, Action<string> handler)
        {
            SignalRNet.Subscribe(protocol, handler);
        }

        public static void UnSubscribe(string protocol, Action<string> handler)
        {
            SignalRNet.UnSubscribe(protocol, handler);
        }

        static void OnSignalRNetConnect()
        {
            if (OnNetConnect != null)
            {
                OnNetConnect();
            }
        }

        static void OnSignalRNetClose()
        {
            if (OnNetClose != null)
            {
                OnNetClose();
            }
        }
    }
}
