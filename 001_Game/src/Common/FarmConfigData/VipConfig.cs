/*
 * Config shape: VipConfig holds VipItem rows in data; VipWinGains is a float, while VIPLevel and
 * VIPExp are integers.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class VipConfig
    {
        public List<VipItem> data;
    }

    public class VipItem
    {
        public int VIPLevel;
        public int VIPExp;
        public float VipWinGains;
    }
}
