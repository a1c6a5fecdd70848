/*
 * Config shape: ColosseumPeriodConfig holds rows in data, each giving a StartHour and EndHour
 * window for one AnimalNo.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class ColosseumPeriodConfig
    {
        public List<ColosseumPeriodItem> data;
    }

    public class ColosseumPeriodItem
    {
        public int PeriodID;
        public int StartHour;
        public int EndHour;
        public int AnimalNo;
    }
}
