/*
 * Wraps a SignalR HubConnection inside a MonoAdapterObject. Connect builds and starts the hub and
 * listens for a "Send" method. A failed start, or a close while reconnection is wanted, drops the
 * connection object and schedules Connect again one second later by coroutine. Hub callbacks may
 * run off Unity's main thread, so OnNetConnect, OnNetClose and protocol handlers are queued
 * through RunOnMain and run by Update. Incoming JSON carries Method and Data; Method picks the
 * subscribed handler, which receives Data as JSON text. Stop turns reconnection off and detaches.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace Game.Common
{
    public class SignalRNet: MonoAdapterObject
    {
        /// <summary>
        /// Set true only after StartAsync reports Connected; cleared by OnClosed and Stop.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Set by Connect and cleared only by Stop; OnClosed reconnects only while it is true.
        /// </summary>
        private bool _needReconnect;
        /// <summary>
        /// Held so that Stop can cancel a reconnect that is still waiting.
        /// </summary>
        private IEnumerator _reconnectRoutine;

        /// <summary>
        /// Null until the first successful connect; it keeps the last value after a close.
        /// </summary>
        public string ConnectionId { get { return connectionId; } }
        public bool IsConnected { get { return _isConnected; } }

        private string _url;
        private string connectionId;

        /// <summary>
        /// Null before Connect, after a failed start, after a reconnecting close and after Stop;
        /// Connect uses it as a guard.
        /// </summary>
        private HubConnection hubConnection;
        /// <summary>
        /// Holds one handler per protocol string.
        /// </summary>
        private Dictionary<string, Action<string>> protocolHandlers = new Dictionary<string, Action<string>>();
        /// <summary>
        /// Work queued from hub threads, run and cleared by Update.
        /// </summary>
        private List<Action> _actions = new List<Action>();

        public Action OnNetConnect;
        public Action OnNetClose;

        /// <summary>
        /// The adapter's update and destroy hooks drive the main-thread queue and shutdown, so
        /// OnInit has to run before any callback can fire.
        /// </summary>
        public override void OnInit()
        {
            _adapter.update = Update;
            _adapter.onDestroy = OnDestroy;
        }

        public void Connect(string url)
        {
            // Ignored while a connection object exists, including while a start is still pending,
            // so a second call with a different URL is dropped.
            if (hubConnection != null)
            {
                return;
            }
            Debug.Log("Net Connect Start");
            _needReconnect = true;
            _url = url;
            hubConnection = new HubConnectionBuilder().WithUrl(url).Build();
            hubConnection.Closed += OnClosed;
            // The server pushes every message through the single method "Send" with one string
            // argument.
            hubConnection.On<string>("Send", OnReceiveData);

            Task  task = hubConnection.StartAsync();
            // The continuation runs once the start finishes, whether it succeeded or failed.
            task.ContinueWith(t =>
            {
               if (hubConnection.State ==HubConnectionState.Connected)
               {
                    // The client library exposes the negotiated id (the hub's Context.ConnectionId).
                    connectionId = hubConnection.ConnectionId;
                    
                    Debug.Log("Net Connect Success: " + connectionId);

                    _isConnected = true;
                    RunOnMain(delegate
                    {
                        if (OnNetConnect!=null)
                        {
                            OnNetConnect();
                        }
                    });
                }
               else
                {
                    Debug.Log("Net Connect Fail.");
                    // Detaching and dropping the object lets the reconnect's Connect get past the
                    // null guard.
                    hubConnection.Closed -= OnClosed;
                    hubConnection.On<string>("Send", (Action<string>)null);
                    hubConnection = null;
                    RunOnMain(() => {
                        if (OnNetClose != null){
                            OnNetClose();
                        }
                        // Retries without limit: every failed start schedules another attempt one
                        // second later.
                        Reconnect();
                    });
                }
            });
        }

        /// <summary>
        /// Order: cancel any pending reconnect, clear the flags so OnClosed will not reconnect,
        /// discard queued main-thread actions, then stop and detach the hub.
        /// </summary>
        public void Stop()
        {
            if (_reconnectRoutine != null)
            {
                StopCoroutine(_reconnectRoutine);
                _reconnectRoutine = null;
            }
            _isConnected = false;
            _needReconnect = false;
            _actions.Clear();
            if (hubConnection!=null)
            {
                if (hubConnection.State == HubConnectionState.Connected)
                {
                    // Not awaited; the continuation only logs.
                    StopAsync(hubConnection);
                }
                hubConnection.Closed -= OnClosed;
                hubConnection.On<string>("Send", (Action<string>)null);
                hubConnection = null;
            }
        }
        private void StopAsync(HubConnection hub)
        {
            Task task = hub.StopAsync() ;
            task.ContinueWith(t =>
            {
                Debug.Log("Net Stop");
            });
        }

        /// <summary>
        /// Needs a live connection object: calling it before Connect, or after Stop, throws on the
        /// null field. The send task is not awaited, so its errors are not seen here.
        /// </summary>
        public void SendData(string protocol, string data)
        {
            hubConnection.SendAsync(protocol, data);
        }

        /// <summary>
        /// The first subscription for a protocol wins; later ones are ignored with a warning.
        /// </summary>
        public void Subscribe(string protocol, Action<string> handler)
        {
            if (protocolHandlers.ContainsKey(protocol))
            {
                Debug.LogWarning(string.Format("protocol : {0} had subcribe.", protocol));
                return;
            }
            protocolHandlers.Add(protocol, handler);
        }

        /// <summary>
        /// Removes by key alone; the handler argument is not compared with the registered one.
        /// </summary>
        public void UnSubscribe(string protocol, Action<string> handler)
        {
            if (!protocolHandlers.ContainsKey(protocol))
            {
                Debug.LogWarning(string.Format("protocol : {0} had not subcribe.", protocol));
                return;
            }
            protocolHandlers.Remove(protocol);
        }

        /// <summary>
        /// Raised by the hub when the connection closes; OnNetClose is queued for the main thread.
        /// </summary>
        public Task OnClosed(Exception e)
        {
            _isConnected = false;
            if (e!=null)
            {
                Debug.LogError(e);
            }
            
            RunOnMain(delegate
            {
                if (OnNetClose!=null)
                {
                    OnNetClose();
                }
            });
            
            // While reconnection is wanted, this connection is discarded and a reconnect is
            // queued; after Stop nothing more happens.
            if (_needReconnect)
            {
                hubConnection.Closed -= OnClosed;
                hubConnection.On<string>("Send", (Action<string>)null);
                hubConnection = null;
                RunOnMain(() => {
                    Reconnect();
                });
            }
            return null;
        }

        /// <summary>
        /// Example: {"Method":"StartGame","Data":{...}} runs the handler subscribed to "StartGame"
        /// with the Data object as JSON text. Parsing happens on the receiving thread, and a Method
        /// with no handler is dropped.
        /// </summary>
        private void OnReceiveData(string data)
        {
            Debug.Log(string.Format("Net Receive: {0}", data));
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(data);
            string protocolData = jsonData["Data"].ToJson();
            string protocol = (string)jsonData["Method"];
            RunOnMain(delegate
            {
                if (protocolHandlers.ContainsKey(protocol))
                {
                    protocolHandlers[protocol]?.Invoke(protocolData);
                }
            });
        }

        private void Reconnect()
        {
            // The enumerator is kept so that Stop can cancel it during the wait.
            _reconnectRoutine = WaitToReconnect();
            StartCoroutine(_reconnectRoutine);
        }

        private IEnumerator WaitToReconnect()
        {
            yield return new WaitForSeconds(1);
            Debug.Log("Net Reconnect");
            // Cleared before Connect, since a failed start schedules a fresh routine.
            _reconnectRoutine = null;
            Connect(_url);
        }

        private void RunOnMain(Action action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// Runs once per frame on the main thread; the loop reads Count on each pass, so actions
        /// queued while draining also run before the Clear.
        /// </summary>
        private void Update()
        {
            if (_actions.Count>0)
            {
                for (int i = 0; i < _actions.Count; i++)
                {
                    _actions[i].Invoke();
                }
                _actions.Clear();
            }
        }

        private void OnDestroy()
        {
            // Destroying the object shuts the connection down and stops reconnecting.
            Stop();
        }
    }
}
