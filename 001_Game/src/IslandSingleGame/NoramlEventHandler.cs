/*
 * Finishes a map event with no effect of its own: every argument but onComplete is ignored, and
 * that callback is invoked if set.
 */
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using System.Collections.Generic;
using System;
namespace Game.IslandSingleGame
{
    public class NoramlEventHandler : SingleMapEventHandler
    {
        public override void Handle(IslandSingleGameModule gameModule, AdventureSinglePlayer adventurePlayer,
            EventSingleLog eventLog, List<Item> items, Action onComplete)
        {

         
            onComplete?.Invoke();
        }

    }
}
