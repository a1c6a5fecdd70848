/*
 * Opens the exchange record popup and fills it from the server. OnLoad builds the
 * ExchangeRecordView from its loaded entity, and OnUnload releases that entity by the same name.
 * OnOpen plays the pop-up animation, posts a request for the first 30 records and passes the reply
 * to the view, toggling its empty-state node. Closing is started by the view's own close button.
 */
using Framework.Core;
using UnityEngine;
using Game.Common.FarmData;
using Game.Common;
using Game.Common.UI;
using Framework.Core.UI;
using DG.Tweening;

namespace Game.ExchangeRecord
{
    public class ExchangeRecordModule : Module
    {
        private ExchangeRecordView _view;

        public ExchangeRecordModule()
        { }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform viewEntity = Manager<ViewManager>.Instance.LoadViewEntity("ExchangeRecordView");
            _view = new ExchangeRecordView(viewEntity);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("ExchangeRecordView");
        }

        // 打开时需要做的逻辑
        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.PopUp, 0.35f, Ease.OutBack);

            // Only page 1 with 30 entries is requested, so records beyond the first 30 are not
            // fetched here.
            TreasureGetMyListReq treasureGetMyListReq = new TreasureGetMyListReq();
            treasureGetMyListReq.PageNo = 1;
            treasureGetMyListReq.PageSize = 30;
            FarmHttp.PostData<TreasureGetMyListResp>(FarmUrl.TreasureGetMyList, treasureGetMyListReq, (err, treasureGetMyListResp) =>
            {
                // A transport error leaves the view as it was, with no message.
                if (err != null)
                {
                    return;
                }

                if (treasureGetMyListResp.ErrorCode == ErrorCode.Success)
                {
                    if (treasureGetMyListResp.Result != null && treasureGetMyListResp.Result.Count > 0)
                    {
                        _view.SetListData(treasureGetMyListResp.Result);
                        _view.SetEmpty(false);
                    }
                    else
                    {
                        // An empty or null result is still passed on, so the adapter's row count
                        // drops to zero.
                        _view.SetListData(treasureGetMyListResp.Result);
                        _view.SetEmpty(true);
                    }
                }
                else
                {
                    FarmHttp.ShowError(treasureGetMyListResp);
                }
            }, _view, true);
        }

        // 关闭时需要做的逻辑
        public override void OnClose(Bundle bundle)
        {
        }
    }
}
