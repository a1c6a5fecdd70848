/*
 * Keeps one shared SignalR hub connection for the whole program: Connect builds and starts it, and
 * raises OnNetConnect once it reports Connected. Every "Send" message from the server is JSON
 * whose "Method" picks a handler from the table that Subscribe and UnSubscribe fill, and whose
 * "Data" member is handed to that handler as JSON text. Stop clears the shared connection so that
 * a later Connect builds a new one.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Framework.Net
{
    public class SignalRNet
    {
        static string connectionId;
        public static string ConnectionId => connectionId;
        public static Action OnNetConnect;
        public static Action OnNetClose;

        /// <summary>
        /// A non-null value means a connection is built or starting, and ConnectAsync returns early
        /// while it stays set.
        /// </summary>
        static HubConnection hubConnection;

        /// <summary>
        /// Maps a message's "Method" value to its handler; a protocol holds at most one handler.
        /// </summary>
        static Dictionary<string, Action<string>> protocolHandlers = new Dictionary<string, Action<string>>();

        public static void Connect(string url)
        {
            Debug.Log("Net Connect Start");
            // Not awaited, so Connect returns before the hub starts; OnNetConnect reports success.
            ConnectAsync(url);
        }

        static async void ConnectAsync(string url)
        {
            Debug.Log("Net Connect Start Async");
            if (hubConnection != null) return;
            hubConnection = new HubConnectionBuilder().WithUrl(url).Build();
            hubConnection.Closed += OnClosed;
            hubConnection.On<string>("Send", OnReceiveData);

            Debug.Log("Net Connect Start");
            // Keeps the instance being started, so a failed start clears the field only if Stop or
            // a new Connect has not replaced it meanwhile.
            var hub = hubConnection;
            try
            {
                await hub.StartAsync();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                if (hubConnection == hub) hubConnection = null;
                return;
            }

            // Reads the connection id by reflection, going from the hub's non-public
            // _connectionState field to its Connection property and then to ConnectionId.
            var conn = hubConnection.GetType().GetField("_connectionState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(hubConnection);
            var c = conn.GetType().GetProperty("Connection", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(conn);
            var connectionIdInfo = c.GetType().GetProperty("ConnectionId");
            connectionId = (string)connectionIdInfo.GetValue(c);
            Debug.Log(connectionId);

            if (hubConnection.State == HubConnectionState.Connected)
            {
                Debug.Log("Net Connect");
                OnNetConnect?.Invoke();
            }
        }

        public static void Stop()
        {
            if (hubConnection != null)
            {
                if (hubConnection.State == HubConnectionState.Connected)
                {
                    StopAsync(hubConnection);
                }
                // Cleared even when the hub is not Connected, so a connection that is still
                // starting is dropped; StopAsync runs only for a connected one.
                hubConnection = null;
            }
        }

        static async void StopAsync(HubConnection hub)
        {
            await hub.StopAsync();
            Debug.Log("Net Stop");
        }

        public static void SendData(string protocol, string data)
        {
            // The protocol string is the hub method name; a Connect call must come first, since
            // hubConnection is used without a null check.
            hubConnection.SendAsync(protocol, data);
        }

        static async void SendDataAsync(string protocol, string data)
        {
            await hubConnection.SendAsync("Receive", data);
        }

        /// <summary>
        /// 订阅协议
        /// </summary>
        /// <param name="protocol">协议ID</param>
        /// <param name="handler">协议处理方法</param>
        public static void Subscribe(string protocol, Action<string> handler)
        {
            if (protocolHandlers.ContainsKey(protocol))
            {
                Debug.LogWarning(string.Format("protocol : {0} had subcribe.", protocol));
                return;
            }
            protocolHandlers.Add(protocol, handler);
        }

        /// <summary>
        /// 取消订阅协议
        /// </summary>
        /// <param name="protocol">协议ID</param>
        /// <param name="handler">协议处理方法</param>
        public static void UnSubscribe(string protocol, Action<string> handler)
        {
            if (!protocolHandlers.ContainsKey(protocol))
            {
                Debug.LogWarning(string.Format("protocol : {0} had not subcribe.", protocol));
                return;
            }
            // Removal is by protocol alone; the handler argument is not compared.
            protocolHandlers.Remove(protocol);
        }

        public static Task OnClosed(Exception e)
        {
            if (e != null)
            {
                Debug.LogError(e.ToString());
            }
            // Raised on every close; e is null when the connection closed without an error.
            OnNetClose?.Invoke();
            return null;
        }

        /// <summary>
        /// For {"Method":"Login","Data":{"id":1}} the Login handler receives {"id":1}; a method
        /// with no subscriber is dropped.
        /// </summary>
        static void OnReceiveData(string data)
        {
            Debug.Log($"Net Receive: {data}");
            var jsonData = LitJson.JsonMapper.ToObject(data);
            var dataJson = jsonData["Data"].ToJson();
            var method = (string)jsonData["Method"];
            Action<string> handler;
            if (protocolHandlers.TryGetValue(method, out handler))
            {
                handler?.Invoke(dataJson);
            }
        }
    }
}
