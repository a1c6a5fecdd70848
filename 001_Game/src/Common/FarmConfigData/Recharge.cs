/*
 * Config shape: RechargeConfig holds rows in data, each ChargeID pairing a Yuan amount with a Gold
 * amount.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class RechargeConfig
    {
        public List<RechargeItem> data;
    }

    public class RechargeItem
    {
        public int ChargeID;
        public int Yuan;
        public int Gold;
        public string ChargeName;
    }
}
