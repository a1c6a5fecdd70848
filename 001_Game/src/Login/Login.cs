/*
 * Drives startup as a chain of callbacks and coroutines. CheckUpdate fetches the server manifest;
 * missing files are downloaded into the persistent data folder and the application quits,
 * otherwise the shared modules load and a guest login runs. After login it caches the player,
 * requests the cards, starts the config load and waits for the tables before swapping to the Hall.
 * Network failures in the manifest, download and login steps go to ShowRetry, whose Dialog button
 * restarts at CheckUpdate; server error codes go to FarmHttp.ShowError and offer no retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Framework.Core;
using Framework.Net.Http;
using Game.Common;
using Game.Common.FarmData;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.Login
{
    /// <summary>
    /// First module: version check, the common modules, guest login, the player and the config
    /// tables, then the Hall. A failed step shows a Dialog whose button retries the check.
    /// </summary>
    public class Login : Module, IHotUpdatePresenter, IHotUpdateListener
    {
        /// <summary>
        /// Set by CheckUpdate before any download starts and read by DownloadFiles.
        /// </summary>
        List<VersionFileInfo> _missingFiles;

        public override void OnLoad(Bundle bundle)
        {
            // The server address is a setting: FARM_SERVER points the game at another server.
            string server = Environment.GetEnvironmentVariable("FARM_SERVER");
            // An unset or empty variable leaves GameConfig as it is; a set one replaces both the
            // server and the download base with the same value.
            if (string.IsNullOrEmpty(server) == false)
            {
                GameConfig.ServerUrl = server;
                GameConfig.DownloadUrl = server;
            }
        }

        public override void OnUnload(Bundle bundle)
        {
        }

        public override void OnOpen(Bundle bundle)
        {
            LoadModule("Dialog");
            CheckUpdate();
        }

        public override void OnClose(Bundle bundle)
        {
        }

        public void CheckUpdate()
        {
            // Every retry comes back here, so a failed download checks the whole manifest again
            // rather than resuming.
            HttpClient.Get(GameConfig.DownloadUrl + "/Version/Manifest", (err, resp) =>
            {
                if (err != null)
                {
                    ShowRetry(err);
                    return;
                }

                // The result is the list of files to fetch; an empty list means nothing to
                // download.
                _missingFiles = VersionHandler.CheckFiles(JsonMapper.ToObject<Manifest>(resp));
                if (_missingFiles.Count == 0)
                {
                    OnVerisonUpToDate();
                }
                else
                {
                    HotUpdate();
                }
            });
        }

        public void HotUpdate()
        {
            Download();
        }

        public void Download()
        {
            // Runs as a coroutine on the module so each request can be awaited across frames.
            StartCoroutine(DownloadFiles());
        }

        public void Retry()
        {
            CheckUpdate();
        }

        public void Restart()
        {
            // The update path ends by quitting the application rather than going on to login.
            Application.Quit();
        }

        public void OnVerisonUpToDate()
        {
            // These modules load only on the up-to-date path, after the Dialog loaded in OnOpen.
            LoadModule("DialogTop");
            LoadModule("DialogQuit");
            LoadModule("Toast");
            LoadModule("Loading");
            ILRuntimeDelegateManager.Instance.AddDelegate();

            // Login here is always as a guest.
            PlayerInfo.loginType = LoginType.Guest;
            FarmHttp.Login((err, loginResp) =>
            {
                if (err != null)
                {
                    ShowRetry(err);
                    return;
                }
                if (loginResp.ErrorCode != ErrorCode.Success)
                {
                    // A server error code gets FarmHttp's error display, not the retry dialog, and
                    // the flow stops here.
                    FarmHttp.ShowError(loginResp);
                    return;
                }

                FarmHttp.PostData<GetPlayerInfoResp>(FarmUrl.GetPlayer, new GetPlayerInfoReq(), (playerErr, playerResp) =>
                {
                    // A transport error and a failed code both end the chain here; neither the
                    // cards, the config nor the Hall follow.
                    if (playerErr != null || playerResp.ErrorCode != ErrorCode.Success)
                    {
                        FarmHttp.ShowError(playerResp);
                        return;
                    }
                    // Cached before the config and Hall steps so that screens opened later can
                    // read it.
                    CacheManager.SetData<Player>(playerResp.Player);
                    // The warehouse's glove tab and the User screen read the player's glove cards.
                    FarmHttp.PostData<GetMyCardsResp>(FarmUrl.GetMyCards, new GetMyCardsReq(), (cardsErr, cardsResp) =>
                    {
                        // The Hall does not wait for this request, and a failed one is ignored,
                        // leaving the cards uncached.
                        if (cardsErr == null && cardsResp.ErrorCode == ErrorCode.Success)
                        {
                            CacheManager.SetData("PlayerItemCards", cardsResp.Result);
                        }
                    });
                    // Starts loading the config tables; the coroutine below waits for them by
                    // polling the cache rather than through a callback.
                    FarmConfigManager.GetAllConfig();
                    StartCoroutine(OpenHallWhenConfigLoaded());
                });
            });
        }

        public void OnVerisonUpdateFinish()
        {
            Restart();
        }

        IEnumerator DownloadFiles()
        {
            // Files are fetched one after another; the first network error stops the loop and
            // keeps the files already written.
            foreach (VersionFileInfo file in _missingFiles)
            {
                UnityWebRequest request = UnityWebRequest.Get(GameConfig.DownloadUrl + "/" + file.fileName);
                yield return request.SendWebRequest();
                if (request.isNetworkError)
                {
                    ShowRetry(request.error);
                    yield break;
                }
                // Each file is written under persistentDataPath with its manifest file name,
                // overwriting any existing copy.
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file.fileName), request.downloadHandler.data);
            }
            // Reached only when every file has downloaded, and it quits the application.
            OnVerisonUpdateFinish();
        }

        /// <summary>
        /// The Hall reads these tables as soon as it opens.
        /// </summary>
        IEnumerator OpenHallWhenConfigLoaded()
        {
            // Example: if MissionConfig arrives before GameParamConfig, the loop still waits on
            // GameParamConfig first, then passes MissionConfig at once.
            string[] tables = { "GameParamConfig", "MissionConfig", "CropConfig", "FarmUnlockConfig", "DogConfig", "AnimalConfig", "ModelListConfig" };
            foreach (string table in tables)
            {
                // Polls once per frame; a table that never reaches the cache keeps Login open.
                while (CacheManager.GetData<object>(table) == null)
                {
                    yield return null;
                }
            }

            // Login closes before the Hall opens, and the Hall receives "login" as its
            // StringValue.
            CloseModule("Login");
            OpenModule("Hall", new Bundle { StringValue = "login" });
            // Called only after the Hall has been opened, so any Island module it opens comes
            // after it.
            RejoinRoom();
        }

        /// <summary>
        /// A player still seated in a multiplayer room (waiting or playing) goes back into it through Island.
        /// </summary>
        void RejoinRoom()
        {
            FarmHttp.PostData<AdventurePlayerGameResp>(FarmUrl.AdventurePlayerGame, new AdventurePlayerGameReq(), (err, resp) =>
            {
                // Any failure or an empty RoomID skips the rejoin silently and leaves the Hall as
                // it is.
                if (err != null || resp.ErrorCode != ErrorCode.Success || string.IsNullOrEmpty(resp.RoomID))
                {
                    return;
                }
                FarmHttp.PostData<AdventureRoomInfoResp>(FarmUrl.AdventureRoomInfo, new AdventureRoomInfoReq { RoomID = resp.RoomID }, (roomErr, roomResp) =>
                {
                    if (roomErr != null || roomResp.ErrorCode != ErrorCode.Success || roomResp.Room == null)
                    {
                        return;
                    }
                    // Island gets the room id as its StringValue and the room object as its
                    // ObjectValue.
                    OpenModule("Island", new Bundle { StringValue = resp.RoomID, ObjectValue = roomResp.Room });
                });
            });
        }

        void ShowRetry(string err)
        {
            Bundle bundle = new Bundle();
            bundle.StringValue = err;
            // Only the ok button is configured; its label and callback share the "ok" key, and
            // pressing it calls Retry.
            bundle.stringDict["ok"] = "重试";
            bundle.callbackDict["ok"] = Retry;
            EventManager.Post("Dialog", bundle);
        }
    }
}
