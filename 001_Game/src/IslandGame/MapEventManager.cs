/*
 * Maps the map event type numbers 1 to 7 and 1000 to one shared handler each; GetHandler returns
 * null for any other number.
 */
using System.Collections.Generic;

namespace Game.IslandGame
{
    /// <summary>
    /// 地块事件管理器
    /// </summary>
    public class MapEventManager
    {
        private Dictionary<int, MapEventHandler> _handlerDict = new Dictionary<int, MapEventHandler>();

        public MapEventManager()
        {
            this._handlerDict.Add(1, new NoramlEventHandler());
            this._handlerDict.Add(2, new SpecialEventHandler());
            this._handlerDict.Add(3, new RandomEventHandler());
            this._handlerDict.Add(4, new RandomMoveEventHandler());
            this._handlerDict.Add(5, new AttackEventHandler());
            this._handlerDict.Add(6, new ObstacleMoveEventHandler());
            this._handlerDict.Add(7, new ConveyMoveEventHandler());
            this._handlerDict.Add(1000, new MapTempTypeEventHandler());
        }

        /// <summary>
        /// The same instance comes back on every call, so any state a handler keeps is shared
        /// across events.
        /// </summary>
        public MapEventHandler GetHandler(int eventType)
        {
            if (!this._handlerDict.ContainsKey(eventType))
            {
                return null;
            }

            return this._handlerDict[eventType];
        }
    }
}
