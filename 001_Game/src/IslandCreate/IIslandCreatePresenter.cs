/*
 * Declares handlers for creating an island room, starting single play, switching mode and
 * selecting a map by index.
 */
using UnityEngine;

namespace Game.IslandCreate
{
    public interface IIslandCreatePresenter
    {
        void OnCloseClick();
        void OnCreateClick();
        void OnSingleStartClick();
        void OnModeChangeClick();
        /// <summary>
        /// 地图选择
        /// </summary>
        /// <param name="index">索引</param>
        void OnModelSelectClick(int index);
    }
}
