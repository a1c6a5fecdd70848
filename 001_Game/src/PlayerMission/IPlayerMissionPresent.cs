/*
 * Declares what a player mission view asks its presenter: lock state, level, quests by ID, and
 * deliveries.
 */
using Game.Common.FarmData;
using UnityEngine;

namespace Game.PlayerMission
{
    public interface IPlayerMissionPresent
    {
        void CloseView();
        bool IsLock(int index);
        int GetPlayerLevel();
        PlayerQuest GetQuest(int questID);
        void DeliverMission(int questID);
        void DeliverRedPack(int index);
    }
}
