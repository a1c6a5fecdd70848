/*
 * Config shape: ModelListConfig keeps its rows in Models rather than data, each row an
 * AdventureModel with a ModelID and Name.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    /// <summary>
    /// 通用3d模型配置信息
    /// </summary>
    public class ModelListConfig
    {
        public List<AdventureModel> Models;
    }

    public class AdventureModel
    {
        // 模型唯一编号ID（固定值，模型到客户端的映射）
        public int ModelID; 
        // 模型名称
        public string Name;
    }
}
