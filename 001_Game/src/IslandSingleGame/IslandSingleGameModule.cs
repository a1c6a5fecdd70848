/*
 * Runs one single-player board round on an island map. OnLoad builds the view, its win, lose and
 * hang-up subviews, the effect and monster managers, and the player object once. Each OnOpen
 * resets that state, rebuilds the round from the room in the intent, and starts a 13-second
 * heartbeat. A roll is requested from the server by OnDiceClick, either from the player, from the
 * 15-second countdown timing out, or automatically in hang-up mode; the response passes through
 * OnPlayerDiceAction, the dice animation, OnDiceComplete, the walk tween in OnPlayerMove and
 * ExcuteMapEvent, and ends in OnPlayerDiceComplete, which adopts the server's player state. At
 * step 108, or when coins fall short, OnGameOver shows the win view or a dialog, and hang-up mode
 * can chain further rounds by creating a new room and reopening this module.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using Game.IslandGame;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Game.IslandSingleGame
{
	/// <summary>
	/// Serves as presenter for the main view and the win, lose and hang-up views, which call back
	/// into the public On...Click methods.
	/// </summary>
	public class IslandSingleGameModule : Module , IIslandSingleGamePresenter, IHandUpViewPresent
	{
		private IslandSingleGameView _view;
		private SingleGameWinView _winView;
		private SingleGameLoseView _loseView;
		private IslandSingleGameHangUpView _islandSingleGameHangUpView;
		/// <summary>
		/// Comes from the opening intent's ObjectValue; Init, the square click handlers,
		/// ExcuteMapEvent and OnDiceClick read its Player, Maps and Status, so it must be set
		/// before Init runs.
		/// </summary>
		public AdventureSingleRoom roomInfo;
		
		public SingleGamePlayer gamePlayer;
		public SingleMapEffectManager effManager;
		public  SingleMapBuffEffectManager buffManger;
		public MonsterManager monsterManger;
		
		
		private Transform _nodeGround;
		private Transform _nodeGroundFront;
		private RectTransform _nodeContent;
		private RectTransform _nodeScrollContent;

		/// <summary>
		/// Holds one entry per board square in ground child order, so an index equals a player Step
		/// and positions[Step] is where the player stands. It is cleared only when the ground is
		/// rebuilt.
		/// </summary>
		public List<PositionHolder> positions = new List<PositionHolder>();
		public List<Dictionary<string, SingleMapEffect>> mapPositionEffs = new List<Dictionary<string, SingleMapEffect>>();
		/// <summary>
		/// Keyed by square index; when two monsters land on the same index, the first one stays.
		/// </summary>
		public  Dictionary<int, MapMonster> mapPositionMonsters = new Dictionary<int, MapMonster>();
		public List<MapOre> mapPositionOres = new List<MapOre>();

		private SingleMapEventManager _eventManager;
		private bool _isViewLoadComplete = false;
		private bool _isHangUp = false;
		private bool _isAtuoStop = false;
		/// <summary>
		/// Holds the hang-up rounds still to play, including the current one; it is read from the
		/// intent's optional leftRound or set by OnConfirmAutoClick.
		/// </summary>
		private int _leftNum = 0;
		/// <summary>
		/// Holds the opening intent's int dictionary; NextRound later reads MapID, cost and ModelID
		/// from it to create the next room.
		/// </summary>
		private Dictionary<string,int> _hangUpDir;
		/// <summary>
		/// Set from the roll response that reaches step 108; a non-null value enables the shop on
		/// the win view and auto-opens it in some modes.
		/// </summary>
		private BusinessmanBase _businessman  = null;
		private Transform _monsterPointEffect;
		
		/// <summary>
		/// Sets the seconds allowed for a manual roll before OnDiceTimeOut switches to automatic
		/// rolling.
		/// </summary>
		private int _diceCountTime = 15;
		private int _autoNum = 1;
		/// <summary>
		/// Lists the selectable hang-up round counts; OnHangUpViewClick only opens the panel when
		/// _autoNum equals one of them.
		/// </summary>
		private int[] _autoNumOfGame = new int[] { 1, 3, 5, 10 };
		
		private IEnumerator _heartbeatRoutine;
		/// <summary>
		/// Shared by the exit countdown and the next-round countdown; a non-null value keeps either
		/// countdown loop running.
		/// </summary>
		private IEnumerator _countCloseRoutine;
		public IslandSingleGameModule()
		{

		}

		public override void OnLoad(Bundle bundle)
		{
			// The managers are created before the view nodes so that the SetEffectNode and
			// SetRootNode calls below have targets.
			_eventManager = new SingleMapEventManager();

			effManager = new SingleMapEffectManager();
			buffManger = new SingleMapBuffEffectManager();
			monsterManger = new MonsterManager();
			
			RectTransform view = Manager<ViewManager>.Instance.LoadViewEntity("IslandSingleGameView");
			_view = new IslandSingleGameView(view);
			_view.SetPresenter(this);
			_view.OnHangUpViewClick = this.OnHangUpViewClick;

			Transform nodeWinView = _view.transform.Find("Content/WinView");
			
			_winView = new SingleGameWinView();
			_winView.SetPresenter(this);
			_winView.BindWidget(nodeWinView);

			Transform nodeHangUpView = _view.transform.Find("Content/HangUpView");

			_islandSingleGameHangUpView = new IslandSingleGameHangUpView(nodeHangUpView, this);
			
			Transform nodeLoseView = _view.transform.Find("Content/LoseView");
			
			_loseView = new SingleGameLoseView();
			_loseView.SetPresenter(this);
			_loseView.BindWidget(nodeLoseView);

			this._nodeScrollContent = _view.transform.Find("Content/Map/Viewport/Content") as RectTransform;
			this._nodeContent = this._nodeScrollContent.Find("Content") as RectTransform;
			this._monsterPointEffect = this._nodeContent.Find("MonsterPointEffect");
			// The scroll content is sized to the inner content's rect times MapScale, while the
			// inner content is scaled by 100 × MapScale; GetContentPosition clamps against this
			// enlarged scroll rect.
			Vector2 contentSize = new Vector2(
				_nodeContent.rect.width * IslandGameConst.MapScale,
				_nodeContent.rect.height * IslandGameConst.MapScale
			);
			this._nodeScrollContent.sizeDelta = contentSize;
			this._nodeContent.localScale = new Vector3(
				100.0f * IslandGameConst.MapScale,
				100.0f * IslandGameConst.MapScale,
				1.0f
			);
			
			
			// Effects, monsters and buff effects are all parented under the scaled map content, so
			// they scale and scroll with the board.
			effManager.SetEffectNode(this._nodeContent);
			monsterManger.SetRootNode(_nodeContent);
			buffManger.SetEffectNode(_nodeContent);
			// InitView must run here because ResetView and Init in OnOpen use gamePlayer.
			InitView();
			
			// Each clip is loaded under its path as the key, and OnUnload releases it with the
			// same key.
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/bgm_square_1","Audios/bgm_square_1");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/bgm_singlegame","Audios/bgm_singlegame");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/auto_ysz1","Audios/auto_ysz1");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/walk","Audios/walk");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/auto_sl","Audios/auto_sl");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/girl_hit","Audios/girl_hit");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/boy_hit","Audios/boy_hit");
			MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("Audios/animal_bit","Audios/animal_bit");
		}

		
		public override void OnUnload(Bundle bundle)
		{
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/bgm_square_1");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/bgm_singlegame");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/auto_ysz1");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/walk");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/auto_sl");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/girl_hit");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/boy_hit");
			MonoAdapterManager<AudioPlusManager>.Instance.UnloadAudioClip("Audios/animal_bit");
		}

		public override void OnOpen(Bundle intent)
		{
			// The int dictionary must contain isHangUp and isAutoStop, because indexing a missing
			// key throws. leftRound is optional, and without it the previous _leftNum is kept.
			_hangUpDir = intent.intDict;
			_isHangUp = intent.intDict["isHangUp"] == 1;
			_isAtuoStop = intent.intDict["isAutoStop"] == 1;
			if(intent.intDict.ContainsKey("leftRound"))
				_leftNum = intent.intDict["leftRound"];
			_view.ShowAsNoMask();

			roomInfo = intent?.ObjectValue as AdventureSingleRoom;
			
			_view.SetLogViewVisible(true);
			// The order is required: ResetView clears the previous round, Init sets
			// gamePlayer.adventurePlayer, and LoadView then uses its ModelID and Step.
			ResetView();
			Init();
			LoadView();
			
			if (intent != null)
			{
				if (intent.StringValue == "start")
				{
					OnGameStart();
				}
			}
			
			
			// The heartbeat runs on the view, and its handle is kept so that OnClose, or
			// OnDiceClick at the end of the game, can stop it.
			_heartbeatRoutine = DoHeartbeat();
			
			_view.StartCoroutine(_heartbeatRoutine);
			// This registration is paired with the UnRegister in OnClose.
			EventManager.Register("change.autodice",  OnAutoDiceChange);
			Manager <AudioManager>.Instance.StopBgm();
		}

		public override void OnClose(Bundle bundle)
		{
			// OnClose stops the countdowns and coroutines first, so that no timeout or heartbeat
			// fires against a hidden view.
			_view.StopCount();
			
			gamePlayer.Reset();
			if (_heartbeatRoutine != null)
			{
				_view.StopCoroutine(_heartbeatRoutine);
				_heartbeatRoutine = null;
			}
			if (_countCloseRoutine != null)
			{
				_view.StopCoroutine(_countCloseRoutine);
				_countCloseRoutine = null;
			}
			_view.Hide();
			_view.StopAllCoroutines();
			EventManager.UnRegister("change.autodice",OnAutoDiceChange);
			MonoAdapterManager<AudioPlusManager>.Instance.StopBgm();
		}

		/// <summary>
		/// Sends a heartbeat at once and then every 13 seconds until the coroutine is stopped.
		/// </summary>
		IEnumerator DoHeartbeat()
		{
			while (true)
			{
				Heartbeat();

				yield return new WaitForSeconds(13.0f);
			}
		}

		/// <summary>
		/// Clears per-round state before a round is rebuilt: map effect lists, logs, dice, pooled
		/// effects, monsters and the player.
		/// </summary>
		public void ResetView()
		{
			_view.SetBtnCloseActive(true);
			// Stops any pending scroll tween so that it cannot move the map after the reset.
			_nodeScrollContent.DOKill();
			_view.HidePositionInfo();

			_winView.Hide();
			_loseView.Hide();
			mapPositionEffs.Clear();
			mapPositionMonsters.Clear();
			mapPositionOres.Clear();
			_view.ClearLogs();
			_view.StopDice();
			effManager.ReleaseAll();
			buffManger.ReleaseAll();
			monsterManger.ReleaseAll();
			gamePlayer.Reset();
		}

		void InitView()
		{
			// The Player node inside the map content becomes the moving board piece, and the
			// separate Content/Player node is bound as its info panel.
			Transform nodeHead = _view.transform.Find("Content/Map/Viewport/Content/Content/Player");
			Transform nodePlayerView = _view.transform.Find("Content/Player");

			SingleGamePlayer gamePlayer = new SingleGamePlayer(nodeHead);
			gamePlayer.BindViewNode(nodePlayerView);
			this.gamePlayer = gamePlayer;
		}

		void Init()
		{
			Player playerInfo = CacheManager.GetData<Player>();
			
			MonoAdapterManager<AudioPlusManager>.Instance.PlayBgm("Audios/bgm_singlegame");
			
			gamePlayer.DoIdle();
			// roomInfo.Player is used directly here, so roomInfo must not be null when Init runs.
			AdventureSinglePlayer adventurePlayer = roomInfo.Player;
			gamePlayer.SetMaxCoin(adventurePlayer.NowCoin);
			gamePlayer.adventurePlayer = adventurePlayer;
			if (gamePlayer.adventurePlayer != null)
			{
				gamePlayer.transform.gameObject.SetActive(true);
				gamePlayer.labelName.text = gamePlayer.adventurePlayer.NickName;
				gamePlayer.labelStep.text = gamePlayer.adventurePlayer.Step.ToString();
				gamePlayer.nodeAuto.gameObject.SetActive(false);
				string iconPath = string.Format("Textures/IconPlayer/{0}", gamePlayer.adventurePlayer.ModelID);
				Sprite icon5 = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
				gamePlayer.spriteHead.sprite = icon5;
				gamePlayer.UpdateCoin();

				gamePlayer.SetBuffIcons(gamePlayer.adventurePlayer.Buff);
				// Each buff with a positive Enum gets a pooled effect keyed by its type, parented
				// to the player at z -0.1 so it sits just in front. An Enum that GetBuffEffectType
				// does not map returns null and is skipped.
				for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
				{
					PlayerBuff playerBuff = gamePlayer.adventurePlayer.Buff[i];
					if (playerBuff.Buff.Enum > 0)
					{
						string buffType = GetBuffEffectType(playerBuff);
						if (buffType == null)
						{
							continue;
						}
						SingleMapEffect buffEffect = buffManger.GetEffect(buffType);
						buffEffect.transform.gameObject.SetActive(true);
						buffEffect.transform.SetParent(gamePlayer.transform);
						buffEffect.transform.localScale = Vector3.one;
						buffEffect.transform.localPosition = new Vector3(0, 0, -0.1f);
						gamePlayer.buffEffects.Add(buffType, buffEffect);
					}
				}
			}
			else
			{
				gamePlayer.transform.gameObject.SetActive(false);
			}
			_view.SetBtnDiceActive(true);
			_view.SetCancelAutoActive(false);
			// In hang-up mode the first roll is requested right away. Otherwise a countdown
			// starts, and OnDiceTimeOut runs if it expires.
			if (_isHangUp)
			{
				OnDiceTimeOut();
			}
			else
			{
				long nowTime = System.DateTime.Now.Ticks;
				// For example, 15 s × TimeSpan.TicksPerSecond (10,000,000) puts the deadline
				// 150,000,000 ticks after now.
				long countDownTime = nowTime + _diceCountTime * TimeSpan.TicksPerSecond;
				_view.StartCount(nowTime, countDownTime, OnDiceTimeOut);
				PlayerInfo info = PlayerInfo.Instance;
				// A round opened with the player already on step 108, or with fewer coins than
				// BaseCoin, ends immediately.
				if (gamePlayer.adventurePlayer.Step == 108 || gamePlayer.adventurePlayer.NowCoin<roomInfo.BaseCoin)
				{
					OnGameOver();
				}
			}
		}

		void LoadView()
		{
			gamePlayer.DestroyPlayerEntity();
			// The model prefab index is ModelID - 1, so ModelID 3 loads Player2, while the head
			// icon in Init uses ModelID itself.
			GameObject playerModelPrefab = Manager<ResManager>.Instance.Load<GameObject>(string.Format("PrefabsPlayerMap/Player{0}",gamePlayer.adventurePlayer.ModelID-1));
			Transform playerNode = GameObject.Instantiate(playerModelPrefab).transform;
			playerNode.SetParent(gamePlayer.transform);
			playerNode.localPosition = Vector2.zero;
			playerNode.localScale = 1.2f*Vector2.one;
			playerNode.SetSiblingIndex(0);
			gamePlayer.SetPlayerEntity(playerNode);
			// The ground is rebuilt only when none exists or the current one's name lacks "4". An
			// instantiated Ground4 clone keeps "4" in its name, so later openings reuse it along
			// with its positions list.
			if (_nodeGround == null || _nodeGround.name.IndexOf("4")==-1)
			{
				if (_nodeGround)
				{
					GameObject.Destroy(_nodeGroundFront.gameObject);
					GameObject.Destroy(_nodeGround.gameObject);
					_nodeGround = null;
					_nodeGroundFront = null;
					positions.Clear();
				}
				GameObject groundPrefab =  Manager<ResManager>.Instance.Load<GameObject>(string.Format("PrefabsMap/Ground{0}",4));
				_isViewLoadComplete = true;
				_nodeGround = GameObject.Instantiate(groundPrefab).transform;
				_nodeGround.gameObject.SetActive(true);
				_nodeGround.SetParent(_nodeContent);
				_nodeGround.localScale = Vector3.one;
				// Setting z to 2 places the ground behind the player and the pieces, which sit
				// near z 0.
				_nodeGround.localPosition = new Vector3(0, 0, 2);
				_nodeGround.SetSiblingIndex(0);
				InitGround();
				OnViewLoadComplete();
			}
			else
			{
				_isViewLoadComplete = true;
				OnViewLoadComplete();
			}
		}

		void OnViewLoadComplete()
		{
			if(gamePlayer.adventurePlayer != null)
			{
				// Puts the player on positions[Step], then turns it toward the next square, or
				// away from the previous one when it stands on the last square.
				PositionHolder positionHolder = positions[gamePlayer.adventurePlayer.Step];
				Vector3 position = positionHolder.transform.localPosition;
				// Depth is tied to height, so a piece lower on the map gets a smaller z than one
				// higher up.
				position.z = position.z + 0.1f * position.y;
				gamePlayer.transform.localPosition = position;
				if(gamePlayer.adventurePlayer.Step == positions.Count-1)
				{
					PositionHolder prePositionHolder = positions[gamePlayer.adventurePlayer.Step - 1];
					UpdatePlayerDirection(prePositionHolder.transform.localPosition, gamePlayer.transform.localPosition);
				}
				else 
				{
					PositionHolder nextPositionHolder = positions[gamePlayer.adventurePlayer.Step + 1];
					UpdatePlayerDirection(gamePlayer.transform.localPosition, nextPositionHolder.transform.localPosition);
				}
				gamePlayer.DoIdle();
			}
			Player playerInfo = CacheManager.GetData<Player>();
			// Jumps the scroll view, without a tween, so the player is centred as far as the
			// clamping allows.
			SetContentPosition(gamePlayer.transform.position);
			MapSingleEffectConfig mapConfig = IslandSingleGameConst.singleMapEffectConfigs[0];
			// Only point configs with effect 0 (monsters) get a piece placed here. Their index i
			// is the square index, the same pairing InitGround uses.
			for (int i = 0; i < mapConfig.pointConfigs.Count; i++)
			{
				MapSinglePointEffectConfig _config = mapConfig.pointConfigs[i];
				string eff = _config?.type;

				if (_config!=null && _config.effect == 0)
				{
					MapMonster mapMonster = monsterManger.Get(eff);
					MapMonsterConfig monsterConfig = IslandSingleGameConst.monsterConfigs.Find(x =>x.type == eff);
					if(mapMonster != null)
					{
						mapMonster.DoIdle();
						mapMonster.node.gameObject.SetActive(true);
						PositionHolder positionHolder = positions[i];
						PositionHolder rightHolder = positions[i - 1];
						// When the previous square lies to the left, the config's x offset is
						// mirrored and the sprite is flipped with scale x = -1. Otherwise the
						// offset is used as is with normal scale. Offsets are multiplied by 0.01.
						if (rightHolder==null ||rightHolder.transform.localPosition.x < positionHolder.transform.localPosition.x)
						{
							Vector3 position = positionHolder.transform.localPosition +
							                   new Vector3(-monsterConfig.offset.x, monsterConfig.offset.y) * 0.01f;
							position.z = position.z + 0.1f * position.y;
							mapMonster.node.localPosition = position;
							mapMonster.node.localScale = new Vector2(-1, 1);
						}
						else
						{
							Vector3 position = positionHolder.transform.localPosition +
							                   new Vector3(monsterConfig.offset.x, monsterConfig.offset.y) * 0.01f;
							position.z = position.z + 0.1f * position.y;
							mapMonster.node.localPosition = position;
							mapMonster.node.localScale = Vector3.one;
						}

						// Only the first monster placed on a square is recorded.
						if (!mapPositionMonsters.ContainsKey(i))
						{
							mapPositionMonsters[i] = mapMonster;
						}
					}
					else
					{
						Debug.LogWarning(eff);
					}
				}
			}
		}

		void InitGround()
		{
			MapSingleEffectConfig mapConfig = IslandSingleGameConst.singleMapEffectConfigs[0];
			int childCount = _nodeGround.childCount;
			// Creates a PositionHolder for every ground child except the last, reading
			// pointConfigs by the same index, so pointConfigs needs at least childCount - 1
			// entries.
			for (int i = 0,len = childCount - 1; i < len; i++)
			{
				MapSinglePointEffectConfig pointConfig = mapConfig.pointConfigs[i];
				Transform node = _nodeGround.GetChild(i);
				
				PositionHolder positionHolder = new PositionHolder(node);

				positionHolder.transform.localPosition = positionHolder.transform.localPosition + new Vector3(0, 0, -0.1f);
				positions.Add(positionHolder);
				// A per-iteration copy is captured so that each click handler sees its own square
				// index rather than the loop variable.
				int index = i;
				positionHolder.btnNode.onClick.AddListener(() =>
				{
					// Square 0 shows nothing. Square i shows roomInfo.Maps[i - 1], which matches
					// ExcuteMapEvent's lookup of Index == Step - 1.
					if (index != 0)
					{
						AdventureSingleMap effectInfo = null;
						int effIndex = index - 1;
						if (effIndex < roomInfo.Maps.Count)
						{
							effectInfo = roomInfo.Maps[effIndex];

							string effectType = pointConfig?.type;
							if (effectInfo != null && pointConfig != null)
							{
								// Effect 0 shows a monster panel with the server's defeat rate.
								// Effects 2 and -2 are shown in the same panel with a fixed 100 or
								// 0 percent. Every other effect shows only the event name.
								if (pointConfig.effect == 0)
								{
									MapMonster mapMonster = monsterManger.Get(effectType);
									MapMonsterConfig monsterConfig = IslandSingleGameConst.monsterConfigs.Find(x =>x.type == effectType);
									MapSingleEvent map = effectInfo.Map[0];
									
									MapMonsterInfo mapMonsterInfo = new MapMonsterInfo();
									mapMonsterInfo.monsterName = map.Name;
									mapMonsterInfo.defeatPercent = map.Rate;
									mapMonsterInfo.attackTime = $"{map.Round[0]}-{map.Round[1]}";
									_view.ShowPositionMonster(mapMonsterInfo, mapMonster, this, monsterConfig.uiOffsetPos,(float)monsterConfig.uiScale);

								}
								else if (pointConfig.effect == 2 || pointConfig.effect == -2)
								{
									SingleMapEffect effect = effManager.GetEffect(effectType);
									MapSingleEffectShowTypeConfig  effectConfig = IslandSingleGameConst.singleEffectShowTypeConfigs.Find(x => x.type == effectType);
									MapSingleEvent map = effectInfo.Map[0];
									
									MapMonsterInfo mapMonsterInfo = new MapMonsterInfo();
									mapMonsterInfo.monsterName = map.Name;
									mapMonsterInfo.defeatPercent = pointConfig.effect==2?100:0;
									mapMonsterInfo.attackTime = $"{map.Round[0]}-{map.Round[1]}";
									_view.ShowPositionEffectAsMonster(mapMonsterInfo, effect, this, effectConfig.uiOffsetPos, (float)effectConfig.uiScale);
								}
								else
								{
									SingleMapEffect effect = effManager.GetEffect(effectType);
									MapSingleEffectShowTypeConfig effectConfig = IslandSingleGameConst.singleEffectShowTypeConfigs.Find(x => x.type == effectType);
									MapSingleEvent map = effectInfo.Map[0];
									_view.ShowPositionEffect(map.Name, effect, this, effectConfig.uiOffsetPos, (float)effectConfig.uiScale);
								}
							}
						}
					}
				});
				// The first two squares and the last kept square keep the prefab's sprite. Every
				// other square is tinted by effect: 0 blue, -1 or -2 red, any other value green,
				// and no config white.
				if (i != 0 && i != 1 && i != len - 1)
				{
					string spritePath = "Textures/IconPoint/quan_whirt";
					if (pointConfig != null)
					{
						if (pointConfig.effect == 0)
						{
							spritePath = "Textures/IconPoint/quan_blue";
						}
						else if (pointConfig.effect == -1||pointConfig.effect == -2)
						{
							spritePath = "Textures/IconPoint/quan_red";
						}
						else
						{
							spritePath = "Textures/IconPoint/quan_green";
						}
					}

					// Monster squares also get a copy of the hidden marker template placed 0.3
					// above the square at z -0.2.
					if (pointConfig!=null && pointConfig.effect == 0)
					{
						Transform effect = GameObject.Instantiate(_monsterPointEffect);
						effect.gameObject.SetActive(true);
						effect.SetParent(_nodeGround);
						effect.localPosition = new Vector3(positionHolder.transform.localPosition.x,positionHolder.transform.localPosition.y+0.3f, -0.2f);
						if (i % 5 != 0)
						{
							effect.localScale = Vector3.one;
						}
						else
						{
							effect.localScale = Vector3.one;
	                            
						}
					}
						
					// Squares whose index is a multiple of 5 are enlarged to 2.3 × 1.7 when they
					// have a config. When they have none, they keep the prefab sprite.
					if (i % 5 != 0)
					{
						Sprite spriteQuan = Manager<ResManager>.Instance.Load<Sprite>(spritePath);
						positionHolder.image.sprite = spriteQuan;
					}
					else
					{
						if(pointConfig != null)
						{
							positionHolder.transform.localScale = new Vector3(2.3f, 1.7f);
							Sprite iconShop = Manager<ResManager>.Instance.Load<Sprite>(spritePath);
							positionHolder.image.sprite = iconShop;
						}

					}
				}
			}
			// The Front child is moved up to the map content, pushed 2 units nearer in z and made
			// the last sibling, so it draws over the ground and the pieces.
			_nodeGroundFront = _nodeGround.Find("Front");
			if (_nodeGroundFront != null)
			{
				_nodeGroundFront.SetParent(_nodeGround.parent);
				_nodeGroundFront.localPosition = _nodeGroundFront.localPosition + new Vector3(0, 0, -2);
				_nodeGroundFront.SetSiblingIndex(_nodeGroundFront.parent.childCount);
			}
		}
		

		void SetContentPosition(Vector3 playerWorldPosition)
		{
			this._nodeScrollContent.localPosition = GetContentPosition(playerWorldPosition);
		}


		/// <summary>
		/// Tweens the scroll view over 0.2 s after the optional delay. Map dragging is disabled
		/// until the tween completes, and any earlier scroll tween is killed first.
		/// </summary>
		void MoveContentPosition(Vector2 playerWorldPosition, Action onComplete = null, float delay = 0.0f)
		{
			this._nodeScrollContent.DOKill();
			_view.SetMapControlable(false);
			
			Vector3 localScrollContentPosition = GetContentPosition(playerWorldPosition);
			this._nodeScrollContent.DOLocalMove(localScrollContentPosition, 0.20f)
				.SetDelay(delay).OnComplete(() =>
				{
					_view.SetMapControlable(true);
					onComplete?.Invoke();
				});
		}

		/// <summary>
		/// Converts the player's world point into the scroll content's space and negates it to
		/// centre the player. Each axis is then clamped to ±(content − viewport) / 2; for example,
		/// with a content width of 3000, a viewport of 1000 and a local x of -1500, the result x of
		/// 1500 is capped at 1000.
		/// </summary>
		Vector3 GetContentPosition(Vector2 playerWorldPosition)
		{	
			Vector3 localPos = this._nodeScrollContent.InverseTransformPoint(playerWorldPosition);
			Vector3 localScrollContentPosition = new Vector3(-localPos.x, -localPos.y, 0.0f);

			RectTransform viewport = this._nodeScrollContent.parent as RectTransform;


			if (localScrollContentPosition.x > 0)
			{
				localScrollContentPosition.x =
					Mathf.Min((this._nodeScrollContent.rect.width - viewport.rect.width) * 0.5f,
						localScrollContentPosition.x);
			}
			else
			{
				localScrollContentPosition.x =
					Mathf.Max(-(this._nodeScrollContent.rect.width - viewport.rect.width) * 0.5f,
						localScrollContentPosition.x);
			}

			if (localScrollContentPosition.y > 0)
			{
				localScrollContentPosition.y = Mathf.Min(
					(this._nodeScrollContent.rect.height - viewport.rect.height) * 0.5f, localScrollContentPosition.y);
			}
			else
			{
				localScrollContentPosition.y = Mathf.Max(
					-(this._nodeScrollContent.rect.height - viewport.rect.height) * 0.5f, localScrollContentPosition.y);
			}

			return localScrollContentPosition;
		}
		
		
		/// <summary>
		/// Writes the opening log line when the intent says the round has just started.
		/// </summary>
		void OnGameStart()
		{
			GameLog gameLog = new GameLog();
			gameLog.pieces.Add(new GameLogPiece()
			{
				log = "游戏开始,",
				color = "white"
			});

			_view.AddLog(gameLog);
		}
		
		/// <summary>
		/// Leaves the game by closing this module, unloading Loading and opening Island.
		/// </summary>
		void OnQuitRoomSuccess()
		{
			Module.CloseModule("IslandSingleGame");
			Module.UnLoadModule("Loading");
			Module.OpenModule("Island");
		}
		public void OnPlayerDiceAction(AdventureSinglePlayer adventurePlayer ,List<EventSingleLog> eventLogs, List<Item> items)
		{
			_view.SetBtnDiceActive(false);
			_view.StopCount();
			gamePlayer.StopCount();
			// When the local step already equals roomInfo.Maps.Count, only the map is recentred
			// and the dice animation and the rest of the roll chain do not run.
			if(gamePlayer.adventurePlayer.Step == roomInfo.Maps.Count)
			{
				MoveContentPosition(gamePlayer.transform.position);
				Debug.LogWarning("step max");
				return;
			}
			MoveContentPosition(gamePlayer.transform.position);
			MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("Audios/auto_ysz1");
			// The dice animation shows the server's dice values, and its completion continues to
			// OnDiceComplete with the same response data.
			_view.StartDice(adventurePlayer.Dice,delegate 
			{
				OnDiceComplete(adventurePlayer, eventLogs, items);
			});
		}

		void OnDiceComplete(AdventureSinglePlayer adventurePlayer ,List<EventSingleLog> eventLogs, List<Item> items)
		{
			// The move is the sum of all dice values, so two dice showing 3 and 4 move 7 squares.
			int step = 0;
			for (int i = 0; i < adventurePlayer.Dice.Count; i++)
			{
				step += adventurePlayer.Dice[i];
			}

			// Stops the move on the last square. For example, with 110 positions, a step of 105
			// and a roll of 6, the square index reaches 109 (Count - 1) at i = 4, so the player
			// moves 4.
			for (int i = 1; i <= step; i++)
			{
				int newStep = gamePlayer.adventurePlayer.Step + i;
				if (newStep == positions.Count - 1)
				{
					step = i;
					break;
				}
			}
			
			string newPos = (gamePlayer.adventurePlayer.Step + step).ToString();
			GameLog gameLog = new GameLog();
			gameLog.pieces.Add(new GameLogPiece()
			{
				log = gamePlayer.adventurePlayer.NickName,
				color = IslandGameConst.LogYellowColor
			});
			string moveText = string.Format(":移动至{0}", newPos);
			gameLog.pieces.Add(new GameLogPiece()
			{
				log = moveText,
				color = "white"
			});
			_view.AddLog(gameLog);
			// The local Step is advanced only after the walk tween finishes, because OnPlayerMove
			// reads the starting Step to build its path.
			OnPlayerMove(step, delegate {
				gamePlayer.adventurePlayer.Step += step;
				List<EventSingleLog> buffEventLogs = new List<EventSingleLog>();
				EventSingleLog firstLog = null;

				// Type 2 (buff) logs are attached to the nearest earlier log of another type and
				// then removed from the list. For example, [A1, B2, C2, D1] becomes [A1, D1] with
				// A's buffEventLogs set to [B, C]. Buff logs that come before any other log are
				// removed without being attached.
				for (int i = 0; i < eventLogs.Count; ++i)
				{
					EventSingleLog eventLog = eventLogs[i];
					if (eventLog.Type == 2)
					{ 
						buffEventLogs.Add(eventLog);
						if (firstLog != null)
						{
							if (firstLog.buffEventLogs == null)
							{
								firstLog.buffEventLogs = new List<EventSingleLog>();
							}
							firstLog.buffEventLogs.Add(eventLog);
						}
					}
					else
					{
						firstLog = eventLog;
						firstLog.buffEventLogs = new List<EventSingleLog>();
					}
				}
				for (int i = 0; i < buffEventLogs.Count; ++i)
				{
					eventLogs.Remove(buffEventLogs[i]);
				}

				ExcuteMapEvent(adventurePlayer, eventLogs, items);
			});
		}
		
		/// <summary>
		/// Handles the event logs one at a time: the head is removed, and its handler's completion
		/// callback re-enters this method with the rest. Once the list is empty,
		/// OnPlayerDiceComplete finishes the turn.
		/// </summary>
		public void ExcuteMapEvent(AdventureSinglePlayer adventurePlayer, List<EventSingleLog> eventLogs, List<Item> items)
		{
			if (eventLogs.Count == 0)
			{
				OnPlayerDiceComplete(gamePlayer, adventurePlayer, eventLogs, items);
				return;
			}
			EventSingleLog eventLog = eventLogs[0];
			eventLogs.RemoveAt(0);
			if (eventLog.Type == 1)
			{
				// Finds the map entry for the square the player now stands on, using Index == Step
				// - 1. A missing entry falls back to handler type 1.
				AdventureSingleMap map =
					roomInfo.Maps.Find(x => x.Index == gamePlayer.adventurePlayer.Step - 1);
				int mapType = map != null ? map.Type : 1;
				var eventHandler = _eventManager.getHandler(mapType);
				eventHandler.AddEventLog(this, gamePlayer, adventurePlayer, eventLog, map, items);
				eventHandler.Handle(this, adventurePlayer, eventLog, items, delegate {
					ExcuteMapEvent(adventurePlayer, eventLogs, items);
				});
			}
		}

		public void OnPlayerMove(int step, Action callback)
		{
			
			// This per-frame hook keeps the map centred on the walking player, and the final
			// callback removes it.
			Action updatePosition = () =>
			{
				UpdateContentPosition();
			};
			
			_view.AddUpdate(updatePosition);
			gamePlayer.DoWalk();
			Sequence walkTween = DOTween.Sequence();
			// Each segment's duration is its length divided by 1.5, so two squares 3 units apart
			// take 2 s.
			float speed = 1.5f;
			int startStep = gamePlayer.adventurePlayer.Step;
			List<float> times = new List<float>();
			for (int i = 0; i < Mathf.Abs(step); ++i)
			{
				// Mathf.Sign lets a negative step walk backwards through positions, while Abs sets
				// the number of segments; a step of 0 builds no segments.
				PositionHolder p1 = positions[startStep + i * (int) Mathf.Sign(step)];
				PositionHolder p2 = positions[startStep + (i + 1) * (int) Mathf.Sign(step)];
				Vector3 dir = p2.transform.localPosition - p1.transform.localPosition;
				float time = dir.magnitude / speed;
				times.Add(time);

			}
			
			
			MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("Audios/walk",true);
			for (int i = 0; i < Mathf.Abs(step); ++i)
			{
				PositionHolder positionHolder = positions[startStep + (i + 1) * (int) Mathf.Sign(step)];
				// The facing is set inside a callback, so it uses the player's position when that
				// segment starts, not when the sequence is built.
				walkTween.AppendCallback(() => {
					UpdatePlayerDirection(gamePlayer.transform.localPosition, positionHolder.transform.localPosition);
					gamePlayer.DoWalk();
				});
				Vector3 position = positionHolder.transform.localPosition;
				position.z = position.z + 0.1f * position.y;
				walkTween.Append(gamePlayer.transform.DOLocalMove(position, times[i]).SetEase(Ease.Linear));
			}

			walkTween.AppendCallback(() =>
			{
				UpdateContentPosition();
				_view.RemoveUpdate(updatePosition);
				MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("Audios/walk",true);
				
			});
			walkTween.AppendCallback(delegate {
				gamePlayer.DoIdle();
				// After a backward move, the player is turned toward the square it just left,
				// positions[startStep + step + 1].
				if (step < 0)
				{
					PositionHolder positionHolder = positions[startStep + step + 1];
					UpdatePlayerDirection(gamePlayer.transform.localPosition, positionHolder.transform.localPosition);
				}
				if (callback != null) callback();
			});
			
			
		}
		public void UpdateContentPosition()
		{
			this.SetContentPosition(this.gamePlayer.transform.position);
		}
		/// <summary>
		/// Direction 1 is used when the target lies to the right. Direction 2 is used otherwise,
		/// including when the x values are equal.
		/// </summary>
		public void UpdatePlayerDirection(Vector2 position, Vector2 lookPosition)
		{
			if ((lookPosition - position).x > 0)
			{
				gamePlayer.SetDirection(1);
			}
			else
			{
				gamePlayer.SetDirection(2);
			}
		}
		public void OnPlayerDiceComplete(SingleGamePlayer gamePlayer,AdventureSinglePlayer adventurePlayer,List<EventSingleLog> eventLogs, List<Item> items)
		{
			Player playerInfo = CacheManager.GetData<Player>();
			if (items != null)
			{
				PlayerInfo.AddItems( items);
			}

			// Any buff that the server's player no longer has, matched by Enum, has its effect
			// removed from the player and returned to the pool.
			for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
			{
				PlayerBuff buff = gamePlayer.adventurePlayer.Buff[i];
				PlayerBuff buffServer =
					adventurePlayer.Buff.Find(x => x.Buff.Enum == buff.Buff.Enum);
				if (buffServer == null)
				{
					string buffType = GetBuffEffectType(buff);
					if (buffType != null && gamePlayer.buffEffects.ContainsKey(buffType))
					{
						SingleMapEffect buffEffect = gamePlayer.buffEffects[buffType];
						gamePlayer.buffEffects.Remove(buffType);
						buffManger.Release(buffEffect);
					}
				}
			}

			// A step mismatch is only logged, because the server's player object then replaces the
			// local one.
			if (gamePlayer.adventurePlayer.Step != adventurePlayer.Step)
			{
				Debug.LogWarning("step not equal");
			}

			this.gamePlayer.adventurePlayer = adventurePlayer;
			gamePlayer.UpdateCoin();
			gamePlayer.SetBuffIcons(gamePlayer.adventurePlayer.Buff);
			gamePlayer.labelStep.text = gamePlayer.adventurePlayer.Step.ToString();
			PlayerInfo info = PlayerInfo.Instance;

			// The round ends when coins drop below StartCoin or the player reaches step 108.
			if (this.gamePlayer.adventurePlayer.NowCoin < this.gamePlayer.adventurePlayer.StartCoin || this.gamePlayer.adventurePlayer.Step == 108)
			{
				playerInfo.Coin = this.gamePlayer.adventurePlayer.NowCoin;
				OnGameOver(items);
			}
			else
			{
				
				// Hang-up mode rolls again at once. Otherwise a new 15-second countdown runs on
				// both the player panel and the view.
				if (_isHangUp)
				{
					OnDiceClick();
				}
				else
				{
					long nowTime = System.DateTime.Now.Ticks;
					long countDownTime = nowTime + _diceCountTime * TimeSpan.TicksPerSecond;
					this.gamePlayer.StartCount(nowTime, countDownTime);
					this._view.StartCount(nowTime, countDownTime, OnDiceTimeOut);
				}

				// The dice button stays hidden while the auto indicator above the player is
				// visible.
				if (this.gamePlayer.nodeAuto.gameObject.activeSelf)
				{
					_view.SetBtnDiceActive(false);
				}
				else
				{
					_view.SetBtnDiceActive(true);
				}
			}
		}

		void OnGameOver(List<Item> items = null)
		{
			this._view.HidePositionInfo();
			_view.SetCancelAutoActive(false);
			// Reaching step 108 takes the win branch. Any other ending posts a dialog whose
			// confirm button leaves the game.
			if (gamePlayer.adventurePlayer.Step == 108)
			{
				GameLog gameLog = new GameLog();
				gameLog.pieces.Add(new GameLogPiece()
				{
					log = "玩家到达终点，游戏结束。",
					color = "white"
				});

				_view.AddLog(gameLog);

				string iconPath = $"Textures/IconPlayer/{gamePlayer.adventurePlayer.ModelID}";

				MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("Audios/auto_sl");
				_winView.Show();
				
				// Because && binds tighter than ||, the shop opens automatically when a
				// businessman exists and either auto-stop is on or hang-up is off.
				if (_isAtuoStop && _businessman != null || !_isHangUp && _businessman != null)
				{
					this.OnShopManClick(); 
				}
				else
				{
					_winView.SetBusinessManActive(false);
				}
				
				
				Player playerInfo = CacheManager.GetData<Player>();
				if (items == null)
				{
					items = new List<Item>();
				}
				List<Item> newRewards = new List<Item>();
				// Builds the ore reward list for item IDs 4, 5 and 6 from Goods. Each missing ID
				// is filled with an empty Item, so the win view always gets at least one entry per
				// ID.
				for (int i = 0; i < 3; i++)
				{
					int itemId = 4 + i;
					bool isExist = false;
					for (int j = 0; j < items.Count; j++)
					{
						Item rewardItem = items[j];
						if (rewardItem.ItemFrom == ItemFromId.Goods && rewardItem.ItemID == itemId)
						{
							newRewards.Add(rewardItem);
							isExist = true;
						}
					}

					if (isExist == false)
					{
						newRewards.Add(new Item()
						{
							ItemFrom = ItemFromId.Goods,
							ItemID = itemId
						});
					}
				}

				_winView.SetOreRewards(newRewards);

				Item expItem = null;
				for (int j = 0; j < items.Count; j++)
				{
					Item item = items[j];
					// When several items match, the last one wins. Exp is ItemFrom 4 with ItemID
					// 4, and gold (below) is ItemFrom 4 with ItemID 1.
					if (item.ItemFrom == 4 && item.ItemID == 4)
					{
						expItem = item;
					}
				}
				if (expItem != null)
				{
					_winView.SetExp(expItem.ItemCount);
				}
				else
				{
					_winView.SetExp(0);
				}
				Item goldItem = null;
				Item redPackageItem = null;
				for (int j = 0; j < items.Count; j++)
				{
					Item item = items[j];
					if (item.ItemFrom == 4 && item.ItemID == 1)
					{
						goldItem = item;
					}

					if (item.ItemFrom == ItemFromId.Treasure)
					{
						redPackageItem = item;
					}
				}

				bool isEmpty = redPackageItem == null;
				if (redPackageItem == null)
				{
					redPackageItem = new Item();
				}
				// There are three cases: with no treasure item, the board is hidden; a count of -1
				// shows the storage-cap notice; any other count is shown and added to the player's
				// items.
				if (isEmpty)
				{
					_winView.SetRedReward(redPackageItem.ItemID, 0);
					_winView.SetSign(string.Empty);
					_winView.SetGainBoard(false);
				}else if (redPackageItem.ItemCount == -1)
				{
					_winView.SetRedReward(redPackageItem.ItemID, 0);
					_winView.SetSign("红包数量已达仓库上限，不再发放");
					_winView.SetGainBoard(true);
				}
				else
				{
					_winView.SetRedReward(redPackageItem.ItemID, redPackageItem.ItemCount);
					_winView.SetSign("奖励已经发放至仓库");
					_winView.SetGainBoard(true);
					PlayerInfo.AddItem(redPackageItem);
				}
				_winView.SetCoin(goldItem?.ItemCount ?? 0);
				    
				_winView.SetWinner(iconPath);
				_winView.Show();

				// Hang-up continues while rounds remain after this one. For example, _leftNum 3
				// passes 3 - 1 > 0, drops to 2 and starts NextRound after 5.5 s, while _leftNum 1
				// goes to the exit countdown. With auto-stop on and a businessman present, it also
				// stops and counts down to exit.
				if (_isHangUp && _leftNum-1>0)
				{
					if (!_isAtuoStop || _businessman == null)
					{
						_leftNum--;
						_winView.SetLeftTime(string.Empty);
						this.StartCoroutine(NextRound(5.5f));
					}
					else
					{
						StartCountCloseTime();
					}
				}
				else
				{
					StartCountCloseTime();
				}

			}
			else
			{
				GameLog gameLog = new GameLog();
				gameLog.pieces.Add(new GameLogPiece()
				{
					log = "玩家阳光币不足基数，游戏结束。",
					color = "white"
				});

				_view.AddLog(gameLog);
				Bundle bundle = new Bundle();
				bundle.StringValue = "阳光币不足，游戏结束，请退出游戏。";
				bundle.stringDict["ok"] = "确定";
				bundle.callbackDict["ok"] = delegate {
					OnOverCloseClick();
				};
				EventManager.Post("Dialog",bundle);
			}
		} 

		private IEnumerator NextRound(float delayTime)
		{
			// The next-round countdown text runs on _countCloseRoutine for the same 5.5 s that
			// this coroutine waits.
			StartCountTime(delayTime);
			yield return new WaitForSeconds(delayTime);
			// MapID, cost and ModelID must be present in the opening intent's dictionary, because
			// indexing a missing key throws.
			int mapID = Convert.ToInt32(_hangUpDir["MapID"]);
			int cost = _hangUpDir["cost"];
			int model = _hangUpDir["ModelID"];
			Bundle intent = new Bundle();
			int isHangUp = _isHangUp ? 1 : 0;
			int isAutoStop = _isAtuoStop ? 1 : 0; 

			AdventureSingleCreateRoomReq req = new AdventureSingleCreateRoomReq()
			{
				BaseCoin = cost,
				MapID = mapID,
				ModelID = model
			};
			// A new room is created on the server. On success, the module is closed and reopened
			// with the keys OnOpen reads, so the next round runs through OnClose and OnOpen again
			// with the decremented _leftNum.
			FarmHttp.PostData<AdventureSingleCreateRoomResp>(
				FarmUrl.AdventureSingleCreateRoom, req,
				delegate(string err, AdventureSingleCreateRoomResp resp)
				{
					if (err != null)
					{
						return;
					}

					if (resp.ErrorCode == ErrorCode.Success)
					{
						intent.StringValue = "start";
						intent.ObjectValue = resp.Room;
						intent.intDict["leftRound"] = _leftNum;
						intent.intDict["cost"] = resp.Room.BaseCoin;
						intent.intDict["ModelID"] = resp.Room.Player.ModelID;
						intent.intDict["MapID"] = resp.Room.MapID;
						intent.intDict["isHangUp"] = isHangUp;
						intent.intDict["isAutoStop"] = isAutoStop;
				
						Module.CloseModule("IslandSingleGame");
						Module.OpenModule("IslandSingleGame", intent);
					}
					else
					{
						FarmHttp.ShowError(resp);
					}
				});
		}

		void StartCountCloseTime()
		{
	        if (_countCloseRoutine != null)
		    {
			    StopCountCloseTime();
			}
			
			Farm info = CacheManager.GetData<Farm>();
			// The deadline is 5 × 60 - 60 = 240 seconds from now. Starting it replaces any running
			// countdown, since both countdowns share _countCloseRoutine.
			long closeTime = DateTime.Now.AddSeconds(5 * 60 - 60).Ticks;
			
			_countCloseRoutine = UpdateCloseTime(closeTime);
			StartCoroutine(_countCloseRoutine);
		}

		void StartCountTime(float delaytime)
		{
			if (_countCloseRoutine != null)
			{
				StopCountCloseTime();
			}
			
			Farm info = CacheManager.GetData<Farm>();
			long closeTime = DateTime.Now.AddSeconds(delaytime).Ticks;
			
			_countCloseRoutine = UpdateNextTime(closeTime);
			StartCoroutine(_countCloseRoutine);
		}

		/// <summary>
		/// Updates the exit countdown text every frame while _countCloseRoutine is non-null. Once
		/// the deadline passes, it stops itself, closes the item shop when a businessman exists
		/// (ignoring any exception), and leaves the game.
		/// </summary>
		IEnumerator UpdateCloseTime(long closeTime)
		{
			while (_countCloseRoutine != null)
			{
				long nowTime = System.DateTime.Now.Ticks;
				long leftTime = closeTime - nowTime;
				// The integer tick division drops fractions, so 2.9 s left shows as 2.
				int seconds = Mathf.FloorToInt(leftTime/TimeSpan.TicksPerSecond);
				if (leftTime >= 0)
				{
					_winView.SetLeftTime($"{seconds}s后自动退出");
				}
				else
				{
					_winView.SetLeftTime($"{seconds}s后自动退出");
					StopCountCloseTime();
					if (_businessman != null)
					{
					try
					{
						Module.CloseModule("ItemShop");
						}
						catch
						{
							
						}				
					}


					OnOverCloseClick();
					
				}
				yield return null;
			}
		}
		
		/// <summary>
		/// Only shows the next-round countdown; NextRound's own wait moves on to the next room.
		/// </summary>
		IEnumerator UpdateNextTime(long closeTime)
		{
			while (_countCloseRoutine != null)
			{
				long nowTime = System.DateTime.Now.Ticks;
				long leftTime = closeTime - nowTime;
				int seconds = Mathf.FloorToInt(leftTime/TimeSpan.TicksPerSecond);
				if (leftTime >= 0)
				{
					_winView.SetLeftTime($"{seconds}秒后准备下一轮冒险");
				}
				else
				{
					_winView.SetLeftTime($"{seconds}秒后准备下一轮冒险");
					StopCountCloseTime();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Nulling the field also ends the loop in either countdown coroutine at its next check.
		/// </summary>
		void StopCountCloseTime()
		{
			if (_countCloseRoutine != null)
			{
				StopCoroutine(_countCloseRoutine);
				_countCloseRoutine = null;
			}
		}


		public void AddLog(GameLog log)
		{
			_view.AddLog(log);
		}

		/// <summary>
		/// Maps a buff's Enum to its effect pool key, with Enum 2 split by Value. An unknown Enum
		/// returns null, which callers skip.
		/// </summary>
		public string GetBuffEffectType(PlayerBuff buff)
		{
			if(buff.Buff.Enum == 3) 
			{
				return "Dice";
			}
			else if(buff.Buff.Enum == 100) 
			{ 
				return "Muteki";
			}
			else if(buff.Buff.Enum == 2) 
			{
				if(buff.Buff.Value > 1) // 攻击添加
				{
					return "HurtAdd";
				}
				else                    // 攻击减少
				{
					return "HurtDel";
				}
			}
			else if(buff.Buff.Enum == 1) 
			{
				return "Stop";
			}
			else if(buff.Buff.Enum == 4) 
			{
				return "Violent";
			}
			else if(buff.Buff.Enum == 5) 
			{
				return "Plunder";
			}
			else if(buff.Buff.Enum == 6) 
			{
				return "Sanctions";
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// An AutoDice setting change rolls only when it is switched on while the manual countdown
		/// is running.
		/// </summary>
		void OnAutoDiceChange(Bundle bundle)
		{
			PlayerInfo playerInfo = PlayerInfo.Instance;
			if (playerInfo.AutoDice.Value && _view.IsCounting())
			{
				OnDiceClick();
			}
		}
		
		public void OnSettingClick()
		{
			Bundle bundle = new Bundle();
			bundle.StringValue = "singleGame";
			Module.OpenModule("Setting",bundle);
		}
		/// <summary>
		/// Leaves hang-up mode and clears the auto-stop flag, the round count and the auto
		/// indicator.
		/// </summary>
		public void OnCancelAutoClick()
		{
			_view.SetCancelAutoActive(false);
			gamePlayer.nodeAuto.gameObject.SetActive(false);
			_isHangUp = false;
			_isAtuoStop = false;
			_autoNum = _autoNumOfGame[0];
			_leftNum = 0;
		}

		public void OnShopManClick()
		{
			Bundle bundle = new Bundle();
			bundle.ObjectValue = _businessman;	
			bundle.objectDict["ShopMan"] = _winView._btnShopMan.transform.Find("Image");
			Module.OpenModule("ItemShop", bundle);
		}

		/// <summary>
		/// A timeout switches to hang-up mode with one round when hang-up is not already on, shows
		/// the cancel-auto button and the auto indicator, and then rolls.
		/// </summary>
		public void OnDiceTimeOut()
		{
			if (!_isHangUp)
			{
				_isHangUp = true;
				_autoNum = 1;
			}

			_view.SetBtnDiceActive(false);
			_view.SetCancelAutoActive(true);
			gamePlayer.nodeAuto.gameObject.SetActive(true);

			OnDiceClick();
		}
		
		public void OnDiceClick()
		{
			// No roll is requested while the room's Status is 2.
			if(roomInfo.Status == 2) return;
			AdventureSingleRunStepReq req = new AdventureSingleRunStepReq();


			
			FarmHttp.PostData<AdventureSingleRunStepResp>(
				FarmUrl.AdventureSingleRunStep, req,
				delegate(string err, AdventureSingleRunStepResp resp)
				{
					// Responses that arrive after the view has been hidden are ignored.
					if (!_view.transform.gameObject.activeSelf)
					{
						return;
					}
					if (err != null)
					{
						return;
					}

					if (resp.ErrorCode == ErrorCode.Success)
					{
						_view.SetBtnDiceActive(false);
						_view.StopCount();
						OnPlayerDiceAction(resp.Player, resp.Logs,resp.Items);
						// The businessman comes only with the response that reaches step 108. It
						// is stored before OnGameOver runs, which happens later in the chain.
						if (resp.Player.Step == 108)
						{
							_businessman = resp.Businessman;
							_winView.SetBusinessManActive(_businessman != null);
						}

						// The heartbeat stops once this roll finishes the game.
						if (resp.Player.Step == 108 ||resp.Player.NowCoin<gamePlayer.adventurePlayer.StartCoin)
						{
							if (_heartbeatRoutine !=null)
							{
								_view.StopCoroutine(_heartbeatRoutine);
								_heartbeatRoutine = null;
							}
						}

					}
					else if (resp.ErrorCode == 405)
					{
						Debug.Log(resp.Error);
					}
					else if (resp.ErrorCode == 407)
					{
						Bundle bundle = new Bundle();
						bundle.StringValue ="房间已被解散或结束，立即退出？";
						bundle.stringDict["ok"] = "确定";
						bundle.callbackDict["ok"] = delegate {
						 OnQuitRoomSuccess();
						};
						EventManager.Post("Dialog",bundle);
					}

					else
					{
						FarmHttp.ShowError(resp);
					}
				});
		}

		public void OnCloseClick()
		{
			// Leaving is refused while the player has any buff. Otherwise the player must confirm,
			// and the leave request is sent.
			if (gamePlayer.adventurePlayer.Buff != null && gamePlayer.adventurePlayer.Buff.Count>0)
			{
				Bundle bundle = new Bundle();
				bundle.StringValue = "玩家身上存在Buff，禁止退出冒险岛。";
				bundle.stringDict["ok"] = "确定";
				EventManager.Post("Dialog",bundle);
				return;
			}
			
			Bundle bundle1 = new Bundle();
			bundle1.StringValue = "是否退出冒险岛？";
			bundle1.stringDict["ok"] = "确定";
			bundle1.callbackDict["ok"] = delegate {
				OnCloseClickConfirm();
			};
			bundle1.stringDict["cancel"] = "取消";
			
			EventManager.Post("Dialog",bundle1);
			
		}

		void OnCloseClickConfirm()
		{
			AdventureSingleLeaveGameReq req = new AdventureSingleLeaveGameReq();
			
			FarmHttp.PostData<AdventureSingleLeaveGameResp>(
				FarmUrl.AdventureSingleLeaveGame, req,
				delegate(string err, AdventureSingleLeaveGameResp resp)
				{
					if (err != null)
					{
						return;
					}

					if (resp.ErrorCode == ErrorCode.Success)
					{
						OnQuitRoomSuccess();
					}
					else
					{
						FarmHttp.ShowError(resp);
					}
				});
		}

		public void OnOverCloseClick()
		{
			OnQuitRoomSuccess();
		}

		/// <summary>
		/// Sends a heartbeat whose success needs no action. Error 407 offers to leave, and other
		/// errors are shown.
		/// </summary>
		public void Heartbeat()
		{
			AdventureSingleHeartbeatReq req = new AdventureSingleHeartbeatReq();
			
			FarmHttp.PostData<AdventureSingleHeartbeatResp>(
				FarmUrl.AdventureSingleHeartbeat, req,
				delegate(string err, AdventureSingleHeartbeatResp resp)
				{
					if (err != null)
					{
						return;
					}

					if (resp.ErrorCode == ErrorCode.Success)
					{
					}
					else if (resp.ErrorCode == 407)
					{
						Bundle bundle = new Bundle();
						bundle.StringValue ="房间已被解散或结束，立即退出？";
						bundle.stringDict["ok"] = "确定";
						bundle.callbackDict["ok"] = delegate {
							OnQuitRoomSuccess();
						};
						EventManager.Post("Dialog",bundle);
					}
					else
					{
						FarmHttp.ShowError(resp);
					}
				},
				null,
				true);
		}

		public void OnToggleStopValueChange(bool isOn)
		{
			_isAtuoStop = isOn;
		}

		public void OnToggleGroupChange(int index)
		{
			// The index must be between 0 and 3 to select from _autoNumOfGame.
			_autoNum = _autoNumOfGame[index];
		}

		public void OnConfirmAutoClick()
		{
			// Hiding the panel passes OnDiceTimeOut as the callback that starts rolling. The
			// chosen count becomes the remaining rounds, and hang-up is switched on.
			_islandSingleGameHangUpView.HideView(OnDiceTimeOut);
			_leftNum = _autoNum;
			this._isHangUp = true;
		}

		public void OnHangUpViewClick()
		{
			// Finds the toggle for the current _autoNum. If there is no match, the panel stays
			// closed; otherwise it opens with the current settings and the manual countdown stops.
			int index = -1;
			for (int i = 0; i < _autoNumOfGame.Length; i++)
			{
				if (_autoNumOfGame[i] == _autoNum)
				{
					index = i;
					break;
				}
			}

			if (index == -1)
			{
				return;
			}
			_islandSingleGameHangUpView.SetToggleGroup(index);
			_islandSingleGameHangUpView.SetToggleAutoStop(_isAtuoStop);
			_islandSingleGameHangUpView.ShowView();
			_view.StopCount();
		}
	}
}
