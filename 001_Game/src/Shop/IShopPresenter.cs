/*
 * Declares the shop presenter: Alipay, WeChat and WeChat mini program payments by product ID, tab
 * and recharge tab changes, card exchange by card number, proxy buys and the exchange record.
 */
using Game.Common.FarmConfigData;
using UnityEngine;

namespace Game.Shop
{
    public interface IShopPresenter
    {
        void OnCloseClick();
        void OnAliPay(string productId);
        void OnWechatPay(string productId);
        void OnWechatMiniPay(string productId);
        void OnToggleGroupChange(int index);
        void OnToggleGroupRechargeChange(int index);
        void OnExchangeCardClick(string cardNo);
        void OnProxyItemBuy(int index);
        void OnExchangeRealRecordClick();

        /// <summary>
        /// Each typed buy handler receives both the list index and that row's config data.
        /// </summary>
        void OnExchangeBuy(int index, RealProductExchangeItem data);
        void OnEquipBuy(int index, ItemCardItem data);
        void OnRedStoneBuy(int index, RechargeItem data);
        void OnCoinBuy(int index, CoinExchangeItem data);
        void OnDogBuy(int index, DogItem data);
    }
}
