/*
 * Maps event type 1 to a NoramlEventHandler and 2 to a SpecialEventHandler, built once. getHandler
 * indexes the dictionary directly, so any other type throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Game.IslandSingleGame
{
    public class SingleMapEventManager
    {
        Dictionary<int, SingleMapEventHandler> _handlerDict = new Dictionary<int, SingleMapEventHandler>();
        public SingleMapEventManager()
        {
            _handlerDict.Add(1, new NoramlEventHandler());
            _handlerDict.Add(2, new SpecialEventHandler());
        }

        public SingleMapEventHandler getHandler(int eventType)
        {
            return _handlerDict[eventType];
        }
    }
}
