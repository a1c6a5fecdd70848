/*
 * Config shape: LevelConfig holds LevelItem rows in data, pairing each Level with an Exp value.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class LevelConfig
    {
        public List<LevelItem> data;
    }

    public class LevelItem
    {
        public int Level;
        public int Exp;
    }
}
