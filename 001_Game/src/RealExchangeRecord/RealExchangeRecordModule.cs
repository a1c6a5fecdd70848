/*
 * Shows the player's real-product exchange records. OnLoad creates the view and routes its close
 * callback here. OnOpen slides the view in, requests the first page of records, passes the result
 * to the view and sets the empty state. Closing slides the view out and then closes the module.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using UnityEngine;
using Bundle = Framework.Core.Bundle;

namespace Game.RealExchangeRecord
{
    public class RealExchangeRecordModule : Module
    {
        private RealExchangeRecordView _view;
        
        public override void OnLoad(Bundle bundle)
        {
            var uiStationRoot = Manager<ViewManager>.Instance.LoadViewEntity("RealExchangeRecordView");
            _view = new RealExchangeRecordView(uiStationRoot);
            _view.OnCloseClick = OnCloseClick;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("RealExchangeRecordView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.FromRight, 0.35f);
            
            // Only page 1, with up to 30 records, is requested each time the module opens.
            var req = new RealProductGetMyListReq()
            {
                PageNo = 1,
                PageSize = 30
            };
            FarmHttp.PostData<RealProductGetMyListResp>(FarmUrl.ReadProductGetMyList, req, (err, realProductGetMyListResp) =>
            {
                // A transport error leaves the view as it is, with no message.
                if (err != null) return;
                if (realProductGetMyListResp.ErrorCode == ErrorCode.Success)
                {
                    // Both branches hand the result to the view; only the empty-state flag
                    // differs, and it is set when the result is null or has no records.
                    if (realProductGetMyListResp.Result != null && realProductGetMyListResp.Result.Count > 0)
                    {
                        _view.SetListData(realProductGetMyListResp.Result);
                        _view.SetEmpty(false);
                    }
                    else
                    {
                        _view.SetListData(realProductGetMyListResp.Result);
                        _view.SetEmpty(true);
                    }
                }
                else
                    FarmHttp.ShowError(realProductGetMyListResp);
            }, _view, true);

        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick()
        {
            // The module is closed in the hide callback, so the slide-out animation finishes
            // first.
            _view.Hide(AnimationHideType.ToLeft, 0.35f, complete: () =>
            {
                CloseModule("RealExchangeRecord");
            });
        }
    }
}
