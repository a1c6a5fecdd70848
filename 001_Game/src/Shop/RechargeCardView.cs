/*
 * Holds references for the recharge-card page: a card-number input with an exchange button, plus
 * three fixed offer nodes named Proxy0 to Proxy2, each wrapped in a ProxyItem that exposes its buy
 * button. It wires no listeners itself, and ShopView hooks up the exchange button.
 */
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 充值卡页面
    /// </summary>
    public class RechargeCardView
    {
        public Transform transform;
        public Transform nodeNormal;
        public Transform nodeEmpty;
        public InputField editCardNumber;
        public Button btnExchange;
        /// <summary>
        /// Filled in constructor order, so proxys[i] wraps the node named "Proxy" followed by i.
        /// </summary>
        public System.Collections.Generic.List<ProxyItem> proxys = new System.Collections.Generic.List<ProxyItem>();

        public RechargeCardView(Transform transform)
        {
            this.transform = transform;
            nodeNormal = this.transform.Find("NodeNormal");
            nodeEmpty = this.transform.Find("NodeEmpty");
            editCardNumber = nodeNormal.Find("EditBg/EditNumber").GetComponent<InputField>();
            btnExchange = nodeNormal.Find("EditBg/BtnExchange").GetComponent<Button>();

            // The count of 3 must match the prefab; a missing ProxyN node gives a null transform
            // and the ProxyItem constructor then throws.
            for (int i = 0; i < 3;++i) {
                Transform node = nodeNormal.Find("Proxy" + i);
                ProxyItem item = new ProxyItem(node);
                proxys.Add(item);
            }
        }

    }

    /// <summary>
    /// 人民币充值卡物品节点
    /// </summary>
    public class ProxyItem
    {
        public Transform transform;
        public Button btnBuy;

        public ProxyItem(Transform transform)
        {
            this.transform = transform;
            // The buy button must be a direct child named BtnBuy.
            btnBuy = this.transform.Find("BtnBuy").GetComponent<Button>();
        }
    }
}
