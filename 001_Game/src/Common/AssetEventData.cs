namespace Game.Common
{
    /// <summary>
    /// 更新并下载资源过程中的事件数据
    /// </summary>
    public class AssetEventData
    {
        /// <summary>
        /// 下载资源事件类型
        /// </summary>
        public int eventType;
        /// <summary>
        /// 资源下载进度
        /// </summary>
        public float progress;
        /// <summary>
        /// 总资源文件数
        /// </summary>
        public int totalFileCount;
        /// <summary>
        /// 当前下载文件数
        /// </summary>
        public int currentFileCount;
        /// <summary>
        /// 当前下载文件名
        /// </summary>
        public int currentFileName;
        /// <summary>
        /// 提示信息
        /// </summary>
        public string message;
    }
}
