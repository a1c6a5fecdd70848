/*
 * Config shape: GameParamConfig holds rows in data that pair a ParamName with a ParamValue, both
 * stored as strings.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class GameParamConfig
    {
        public List<GameParamItem> data;
    }

    public class GameParamItem
    {
        public string ParamName;
        public string ParamValue;
        public string ParamDesc;
    }
}
