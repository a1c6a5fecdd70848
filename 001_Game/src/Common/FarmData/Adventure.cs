/*
 * Request and reply payloads for a room-based multiplayer adventure mode and a single-player
 * variant, plus the room, player, map, buff and log structures the replies carry. LitJson's
 * JsonMapper maps these objects by field name, as PostData does, so renaming a field changes the
 * JSON key that is sent or read. Many requests declare no fields, so their body names no room or
 * player. PostData still attaches the X-Session header to them. Every reply extends BaseResp for
 * its error fields.
 */
using System;
using System.Collections.Generic;
using Game.Common.FarmConfigData;

namespace Game.Common.FarmData
{
    /// <summary>
    /// PageNo and PageSize select the page. RoomID and the MinBaseCoin to MaxBaseCoin pair are sent
    /// alongside them as filter values, and the reply returns the page in Rooms with a separate
    /// RoomsCount.
    /// </summary>
    public class AdventureRoomListReq
    {
        public int PageNo;
        public int PageSize;
        public string RoomID;
        public int MinBaseCoin;
        public int MaxBaseCoin;
    }

    public class AdventureRoomListResp : BaseResp
    {
        public List<AdventureRoom> Rooms;
        public int RoomsCount;
    }

    public class AdventureCreateRoomReq
    {
        public int BaseCoin;
        public int MapID;
        public int ModelID;
        /// <summary>
        /// IsPublic is an int here and in AdventureRoom, so the JSON holds a number rather than
        /// true or false.
        /// </summary>
        public int IsPublic;
    }

    public class AdventureCreateRoomResp : BaseResp
    {
        public AdventureRoom Room;
    }

    public class AdventureSetModelReq
    {
        public int ModelID;
    }

    public class AdventureSetModelResp : BaseResp
    {
    }


    public class AdventureJoinRoomReq
    {
        public string RoomID;
        public int ModelID;
    }

    public class AdventureJoinRoomResp : BaseResp
    {
        public AdventureRoom Room;
    }

    public class AdventureExitRoomReq
    {
    }

    public class AdventureExitRoomResp : BaseResp
    {
        public AdventureRoom Room;
    }

    public class AdventureReadyPlayerReq
    {
    }

    public class AdventureReadyPlayerResp : BaseResp
    {
    }

    public class AdventureStartGameReq
    {
    }

    public class AdventureStartGameResp : BaseResp
    {
    }

    public class AdventureRoomInfoReq
    {
        public string RoomID;
    }

    public class AdventureRoomInfoResp : BaseResp
    {
        public AdventureRoom Room;
    }

    public class AdventureRunStepReq
    {
    }

    public class AdventureRunStepResp : BaseResp
    {
        private Player AdventurePlayer;
    }


    public class AdventureMiningReq
    {
    }

    public class AdventureMiningResp : BaseResp
    {
        /// <summary>
        /// Drops uses the same Item type as AdventureSingleRunStepResp.Items and
        /// BusinessmanBase.GameItems.
        /// </summary>
        public List<Item> Drops;
    }

    public class AdventureCancelAutoReq
    {
    }

    public class AdventureCancelAutoResp : BaseResp
    {
    }


    public class AdventureConnectionPlayerReq
    {
        public string ConnectionID;
    }

    public class AdventureConnectionPlayerResp : BaseResp
    {
    }

    public class AdventureLeaveGameReq
    {
    }

    public class AdventureLeaveGameResp : BaseResp
    {
    }

    public class AdventurePlayerGameReq
    {
    }

    public class AdventurePlayerGameResp : BaseResp
    {
        public string RoomID;
    }

    public class AdventureNextStepReq
    {
    }

    public class AdventureNextStepResp : BaseResp
    {
    }

    #region 结构

    /// <summary>
    /// Snapshot of a multiplayer room. Round and NowRound are separate integers, Players holds one
    /// AdventurePlayer per participant, and Maps holds AdventureMap entries that each carry their
    /// own Index.
    /// </summary>
    public class AdventureRoom
    {
        public string RoomID;
        public int Status;
        public int BaseCoin;
        public DateTime CreateTime;
        public int CreatePlayerID;
        public int Round;
        public int NowRound;
        public DateTime RoundTime;
        public List<AdventurePlayer> Players;
        public List<AdventureMap> Maps;
        public int MapID;
        public int IsPublic;
    }

    /// <summary>
    /// Per-player room state. Ready is a bool while Status, Auto and End are ints, so the JSON
    /// carries true or false for Ready and numbers for the rest.
    /// </summary>
    public class AdventurePlayer
    {
        public int PlayerID;
        public string NickName;

        public int Status;
        public bool Ready;
        public List<PlayerBuff> Buff;
        public int Step;
        public int HP;
        public int StartCoin; //初始金币
        public int NowRound;
        public int Sort;
        public int Auto;
        public int End;
        public int Rank;
        public List<int> Dice;
        public DateTime EndTime;
        public int ModelID;
        public string Avatar;
        public int HPLimit;
        public bool IsKilledNowRound;
    }

    public class PlayerEvent
    {
        public int Type;
        public int HP;
        public int Step;
    }

    /// <summary>
    /// Pairs a shared Buff definition with a NowRound value kept per player, so the round count
    /// lives here rather than on the Buff itself.
    /// </summary>
    public class PlayerBuff
    {
        public Buff Buff;
        public int NowRound;
    }

    public class Buff
    {
        public int Enum;
        public string Name;
        public int Round;
        public int Type;
        public int Value;
    }

    /// <summary>
    /// Both EventDetailID and an embedded EventDetails object are carried, so a reply can include
    /// the details inline and not just their id.
    /// </summary>
    public class AdventureMap
    {
        public int Index;
        public int Type;
        public int TempType;
        public int TempEnum;
        public int TempCount;
        public List<MapEvent> Map;
        public string Content;
        public int EventDetailID;
        public EventDetails EventDetails;
    }

    public class MapEvent
    {
        public List<int> HP;
        public List<int> Step;
        Buff Buff;
    }

    public class EventDetails
    {
        public int Type;
        public int Enum;
        public string Content;
        public string Description;
    }

    #endregion 结构

    // *************************************************************************
    #region AdventureSingle 单机模式

    public class AdventureSingleMapListReq
    {
    }

    public class AdventureSingleMapListResp : BaseResp
    {
        public List<int> MapIDs;
    }

    public class AdventureSingleCreateRoomReq
    {
        public int BaseCoin;
        public int MapID;
        public int ModelID;
    }

    public class AdventureSingleCreateRoomResp : BaseResp
    {
        public AdventureSingleRoom Room;
    }

    public class AdventureSingleExitRoomReq
    {
    }

    public class AdventureSingleExitRoomResp : BaseResp
    {
    }


    public class AdventureSingleModelListReq
    {
    }

    public class AdventureSingleModelListResp : BaseResp
    {
        public List<AdventureModel> Models;
    }

    public class AdventureSingleStartGameReq
    {
    }

    public class AdventureSingleStartGameResp : BaseResp
    {
        public AdventureSingleRoom Room;
    }

    public class AdventureSingleRoomInfoReq
    {
        public string RoomID;
    }

    public class AdventureSingleRoomInfoResp : BaseResp
    {
        public AdventureSingleRoom Room;
    }

    public class AdventureSingleRunStepReq
    {
    }

    /// <summary>
    /// One step reply can return the player, event logs, items and a BusinessmanBase together. Any
    /// of these that is missing from the JSON stays null after LitJson maps the reply.
    /// </summary>
    public class AdventureSingleRunStepResp : BaseResp
    {
        public AdventureSinglePlayer Player;
        public List<EventSingleLog> Logs;
        public List<Item> Items;
        public BusinessmanBase Businessman;
    }

    public class AdventureSingleLeaveGameReq
    {
    }

    public class AdventureSingleLeaveGameResp : BaseResp
    {
    }

    public class AdventureSinglePlayerGameReq
    {
    }

    public class AdventureSinglePlayerGameResp : BaseResp
    {
        public string RoomID;
    }

    public class AdventureSingleHeartbeatReq
    {
    }

    public class AdventureSingleHeartbeatResp : BaseResp
    {
    }

    #region 结构

    /// <summary>
    /// Single-player counterpart of AdventureRoom: one Player instead of a list, an added
    /// RoundEndTime, and no Round total or IsPublic.
    /// </summary>
    public class AdventureSingleRoom
    {
        public string RoomID;
        public int Status;
        public int BaseCoin;
        public DateTime CreateTime;
        public int CreatePlayerID;
        public int NowRound;
        public DateTime RoundTime;
        public DateTime RoundEndTime;
        public AdventureSinglePlayer Player;
        public List<AdventureSingleMap> Maps;
        public int MapID;
    }

    /// <summary>
    /// Tracks coin in three fields, Coin, StartCoin and NowCoin, where the multiplayer
    /// AdventurePlayer has only StartCoin and uses HP and HPLimit.
    /// </summary>
    public class AdventureSinglePlayer
    {
        public int PlayerID;
        public string NickName;
        public string Avatar;
        public int Status;
        public List<PlayerBuff> Buff;
        public int Step;
        public int Coin;
        public int StartCoin; //初始金币
        public int NowCoin;
        public int NowRound;
        public List<int> Dice;
        public int ModelID;
        public DateTime EndTime;
    }

    public class AdventureSingleMap
    {
        public int Index;
        public List<MapSingleEvent> Map;
        public int Type;
    }

    /// <summary>
    /// Step and Round are lists of ints, so one event entry can hold several step or round values
    /// next to its single Rate.
    /// </summary>
    public class MapSingleEvent
    {
        public string Name;
        public int Rate;
        public List<int> Step;
        public List<int> Round;
    }

    /// <summary>
    /// A log can nest further EventSingleLog entries in buffEventLogs, so code that walks a step's
    /// Logs must recurse to reach every line. The lowercase field name is also its JSON key.
    /// </summary>
    public class EventSingleLog
    {
        public int PlayerID;
        public int Coin;
        public int Step; //获得步数
        public int Type;
        public List<Buff> Buff; //任意符合事件才会产生
        public int Enum;
        public string Content;
        public int Round; //第几回合
        public int CoinType; //0-获得 1-消费
        public List<EventSingleLog> buffEventLogs; //触发buff效果日志
    }

    public class AdventureModel
    {
        public int ModelID;
        public string Name;
    }

    #endregion 结构

    #endregion AdventureSingle 单机模式
}
