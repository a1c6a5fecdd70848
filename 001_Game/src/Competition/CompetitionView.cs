/*
 * Builds and drives the competition screen: a 32-entrant knockout bracket, a scrolling list of
 * signed-up fighters, four reward-rank rows, a status bar and a fight animation area. The
 * constructor looks up every widget once by fixed hierarchy path and wires each button to an
 * ICompetitionPresenter call. It also lays the bracket out as parallel lists indexed by overall
 * match number, which SetFights and SetFightInMatch later walk in the same round order. Clicks
 * made before SetPresenter are ignored, and the fighter list gets its adapter only in
 * SetPresenter. The small classes below each wrap one node of the hierarchy, and
 * FighterListAdapter feeds Fighter rows into the grid list.
 */
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Competition;

/// <summary>
/// Keeps only widget references; the data it shows arrives through its Set methods, and each user
/// action is forwarded to the presenter.
/// </summary>
internal class CompetitionView : UIView {
	private ICompetitionPresenter presenter;

	/// <summary>
	/// Reference aspect ratio for the bracket layout; MatchSceen stretches the bracket horizontally
	/// by the screen's ratio divided by this one.
	/// </summary>
	private float _standRate = 16f / 9f;

	/// <summary>
	/// The grid list draws its rows through _fighterListAdapter, but the two are joined in
	/// SetPresenter, not in the constructor.
	/// </summary>
	private UIGridListView<FighterListItem> _listWidgetFighter;
	private FighterListAdapter _fighterListAdapter;

	private Transform _nodeStatu;
	private Text _labelStatu;
	private Text _labelMatching;
	private Text _labelStatuTime;
	private Text _labelStatuMessage;
	private Button _btnPeriod;
	private Button _btnFight;
	private Button _btnRecord;
	private Button _btnClose;
	private Button _btnBack;

	private Transform _nodeViewRoot;
	private List<RewardRankItem> _rewardRankItems = new List<RewardRankItem>();

	private Transform _nodeRecordFighters;
	private Transform _nodeRecordFight;
	private Transform _nodeRecordEmpty;
	/// <summary>
	/// _fightGroupItems holds two name slots per match in match order, plus one last entry for the
	/// champion head; _fightRecords holds one replay control per match. Missing nodes are stored as
	/// null so that positions stay aligned.
	/// </summary>
	private List<FightGroupItem> _fightGroupItems = new List<FightGroupItem>();
	private List<FightRecordItem> _fightRecords = new List<FightRecordItem>();

	private Transform _nodeFightRoot;

	private Transform _nodeFightEntity;
	private SkeletonGraphic _idleSkeleton;
	private SkeletonGraphic _fightSkeleton;
	private SkeletonGraphic _leftWinSkeleton;
	private SkeletonGraphic _rightWinSkeleton;

	private Text _labelTitle;
	private Text _labelMesage;
	private Text _labelMesageGaming;
	private Text _labelProgress;

	/// <summary>
	/// Selects which round indicator shows beside the countdown; see SetStatuInfoTime.
	/// </summary>
	private UISwitchLayout _roundState;

	public CompetitionView(RectTransform transform)
		: base(transform) {
		// Lookups use paths relative to this view, so a missing node makes GetComponent throw
		// here; the prefab hierarchy must match these paths.
		_btnPeriod = this.transform.Find("Content/ViewRoot/BtnPeriod").GetComponent<Button>();
		_btnPeriod.onClick.AddListener(delegate {
			if (presenter != null) {
				presenter.OnPeriodClick();
			}
		});
		_btnRecord = this.transform.Find("Content/ViewRoot/BtnRecord").GetComponent<Button>();
		_btnRecord.onClick.AddListener(delegate {
			if (presenter != null) {
				presenter.OnRecordClick();
			}
		});
		_btnClose = this.transform.Find("Content/ViewRoot/BtnClose").GetComponent<Button>();
		_btnClose.onClick.AddListener(delegate {
			if (presenter != null) {
				presenter.OnCloseClick();
			}
		});
		// Back and close both forward OnCloseClick; SetBtnBackActive shows only one of them at a
		// time.
		_btnBack = this.transform.Find("Content/ViewRoot/BtnBack").GetComponent<Button>();
		_btnBack.onClick.AddListener(delegate {
			if (presenter != null) {
				presenter.OnCloseClick();
			}
		});
		Transform rewardRoot = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/RewardRoot");
		// Four buttons, BtnReward0 to BtnReward3. The loop copies i into index so each listener
		// reports its own button rather than the loop's final value.
		for (int i = 0; i < 4; i++) {
			int index = i;
			Button component = rewardRoot.Find("BtnReward" + i).GetComponent<Button>();
			component.onClick.AddListener(delegate {
				if (presenter != null) {
					presenter.OnRewardClick(index);
				}
			});
		}
		// The adapter component is added to the scroll view at runtime and handed to the list
		// widget before any list adapter is set.
		MonoBehaviourAdapter mono = this.transform.Find("Content/ViewRoot/ViewPlayer/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
		_listWidgetFighter = new UIGridListView<FighterListItem>();
		_listWidgetFighter.InitMonoAdapter(mono);
		_fighterListAdapter = new FighterListAdapter();

		_roundState = this.transform.Find("Content/ViewRoot/StatuBar/Image").GetComponent<UISwitchLayout>();
		_labelStatu = this.transform.Find("Content/ViewRoot/StatuBar/LabelInfo").GetComponent<Text>();
		_labelStatuTime = this.transform.Find("Content/ViewRoot/StatuBar/Image/LabelInfo").GetComponent<Text>();
		_labelStatuMessage = this.transform.Find("Content/ViewRoot/StatuBar/LabelMessage").GetComponent<Text>();
		_labelMatching = this.transform.Find("Content/ViewRoot/StatuBar/ImgMatch/Text").GetComponent<Text>();
		_nodeStatu = this.transform.Find("Content/ViewRoot/StatuBar");
		_btnFight = this.transform.Find("Content/ViewRoot/BtnFight").GetComponent<Button>();
		_btnFight.onClick.AddListener(delegate {
			if (presenter != null) {
				presenter.OnFightClick();
			}
		});
		Transform viewReward = this.transform.Find("Content/ViewRoot/ViewReward");
		// The first four children of ViewReward are the rank rows in rank order; SetRewardRankItem
		// reaches them with a 1-based rank.
		for (int j = 0; j < 4; j++) {
			Transform child = viewReward.GetChild(j);
			_rewardRankItems.Add(new RewardRankItem(child));
		}
		_nodeViewRoot = this.transform.Find("Content/ViewRoot");
		_nodeRecordEmpty = this.transform.Find("Content/ViewRoot/ViewRecord/NodeEmpty");
		_nodeRecordFight = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight");
		_nodeRecordFighters = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/NodeFighters");
		_nodeFightRoot = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/FightRoot");
		_labelMesage = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/LabelMessage").GetComponent<Text>();
		_labelMesageGaming = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/LabelMessageGaming").GetComponent<Text>();
		_labelProgress = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/LabelProgress").GetComponent<Text>();
		_labelTitle = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/LabelTitle").GetComponent<Text>();
		// Matches per round, from the first round to the final: 31 in total. A round has slotCount
		// = matchCount * 2 heads named Head{slotCount}-{n} (round 0 gives Head32-0 to Head32-31)
		// and records named Record{matchCount}-{l} (Record16-0 onward). Each match appends two
		// heads and one record, so match m lands at _fightGroupItems[2m] and [2m+1] and at
		// _fightRecords[m].
		int[] matchesPerRound = new int[5] { 16, 8, 4, 2, 1 };
		for (int k = 0; k < matchesPerRound.Length; k++) {
			int fightGroupIndex = k;
			int matchCount = matchesPerRound[fightGroupIndex];
			int slotCount = matchCount * 2;
			for (int l = 0; l < matchCount; l++) {
				int index = l;
				Transform firstHead = this.transform.Find($"Content/ViewRoot/ViewRecord/NodeFight/NodeFighters/Head{slotCount}-{l * 2}");
				Transform secondHead = this.transform.Find($"Content/ViewRoot/ViewRecord/NodeFight/NodeFighters/Head{slotCount}-{l * 2 + 1}");
				if (firstHead != null) {
					FightGroupItem firstItem = new FightGroupItem(firstHead);
					_fightGroupItems.Add(firstItem);
				} else {
					// Null keeps this slot's position so that later matches still line up with
					// their 2m index.
					_fightGroupItems.Add(null);
				}
				if (secondHead != null) {
					FightGroupItem secondItem = new FightGroupItem(secondHead);
					_fightGroupItems.Add(secondItem);
				} else {
					_fightGroupItems.Add(null);
				}
				Transform recordNode = this.transform.Find($"Content/ViewRoot/ViewRecord/NodeFight/NodeFighters/Record{matchCount}-{l}");
				if (recordNode != null) {
					FightRecordItem recordItem = new FightRecordItem(recordNode);
					_fightRecords.Add(recordItem);
					// fightGroupIndex and index are per-iteration copies, so each listener reports
					// its own round and match; the fourth match of the second round reports (1,
					// 3).
					recordItem.btnLight.onClick.AddListener(delegate {
						if (presenter != null) {
							presenter.OnFightRecordClick(fightGroupIndex, index);
						}
					});
				} else {
					_fightRecords.Add(null);
				}
			}
		}
		// Appended after the 62 match slots, at index 62, so callers find the champion head as the
		// last entry.
		Transform winnerHead = this.transform.Find("Content/ViewRoot/ViewRecord/NodeFight/NodeFighters/Head1-0");
		_fightGroupItems.Add(new FightGroupItem(winnerHead));

		MatchSceen();
	}

	/// <summary>
	/// Stretches the bracket's width by the screen aspect over 16:9 and counter-scales each name
	/// label so the text keeps its proportions. For example, at 2340x1080 the aspect is about
	/// 2.167, the stretch about 1.219, and each label's x scale about 0.82; on a 16:9 screen both
	/// values are 1. It runs once, from the constructor.
	/// </summary>
	private void MatchSceen() {
		float aspect = (float)Screen.width / (float)Screen.height;
		float stretch = aspect / _standRate;
		Transform nodeRecordFighters = _nodeRecordFighters;
		nodeRecordFighters.localScale = new Vector3(stretch, 1f, 1f);
		for (int i = 0; i < nodeRecordFighters.childCount; i++) {
			Transform child = nodeRecordFighters.GetChild(i);
			Transform transform = child.Find("LabelName");
			if (transform != null) {
				transform.localScale = new Vector3(1f / stretch, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Must run before the list can show rows: the adapter is attached only here, after it has
	/// received the presenter that its cancel buttons call.
	/// </summary>
	public void SetPresenter(ICompetitionPresenter presenter) {
		this.presenter = presenter;
		_fighterListAdapter.SetPresenter(presenter);
		_listWidgetFighter.SetListAdapter(_fighterListAdapter);
	}

	public void SetBtnBackActive(bool active) {
		_btnBack.gameObject.SetActive(active);
		_btnClose.gameObject.SetActive(!active);
	}

	/// <summary>
	/// Replaces the fight animation with the prefab for animalNo and destroys the previous
	/// instance. The prefab's children Idle, Fight, LeftWin and RightWin must each carry a
	/// SkeletonGraphic.
	/// </summary>
	public void InitFight(int animalNo) {
		string path = $"PrefabsAnimalFight/Animal{animalNo}";
		Transform original = Manager<ResManager>.Instance.Load<GameObject>(path).transform;
		if (_nodeFightEntity != null) {
			UnityEngine.Object.Destroy(_nodeFightEntity.gameObject);
		}
		Transform transform = UnityEngine.Object.Instantiate(original);
		// SetParent keeps the world placement by default, so local position, scale (0.8) and
		// rotation are reset right after it.
		transform.SetParent(_nodeFightRoot);
		transform.localPosition = new Vector3(0f, 0f, 0f);
		transform.localScale = Vector3.one * 0.8f;
		transform.localRotation = Quaternion.identity;
		_nodeFightEntity = transform;
		_nodeFightEntity.gameObject.SetActive(true);

		_idleSkeleton = transform.Find("Idle").GetComponent<SkeletonGraphic>();
		_fightSkeleton = transform.Find("Fight").GetComponent<SkeletonGraphic>();
		_leftWinSkeleton = transform.Find("LeftWin").GetComponent<SkeletonGraphic>();
		_rightWinSkeleton = transform.Find("RightWin").GetComponent<SkeletonGraphic>();

		InitFightAnim();
	}

	/// <summary>
	/// Fills the bracket for a tournament in progress; round is 1-based over the five bracket
	/// rounds. Earlier rounds show winner lines and lit replay buttons, round itself shows its
	/// pairings with gray replay buttons, and later rounds are blank. With round 3, the 32- and
	/// 16-player rounds show results, the third round's 4 matches show names, and the last two
	/// rounds are empty. fights is read by match number, so it needs entries 0 to 30.
	/// </summary>
	public void SetFights(int round, List<FightInfo> fights) {
		if (fights == null || fights.Count == 0) {
			return;
		}
		int playerID = CacheManager.GetData<Player>().PlayerID;
		int[] matchesPerRound = new int[5] { 16, 8, 4, 2, 1 };
		int matchIndex = 0;
		FightInfo fightInfo = null;
		for (int i = 0; i < matchesPerRound.Length; i++) {
			int matchCount = matchesPerRound[i];
			for (int j = 0; j < matchCount; j++) {
				// Match m uses slots 2m and 2m+1 and record m. matchIndex advances before the null
				// check, so a skipped match doesn't shift the ones after it.
				FightGroupItem fightGroupItem = _fightGroupItems[matchIndex * 2];
				FightGroupItem fightGroupItem2 = _fightGroupItems[matchIndex * 2 + 1];
				FightInfo fightInfo2 = fights[matchIndex];
				FightRecordItem fightRecordItem = _fightRecords[matchIndex];
				matchIndex++;
				// Only the first slot is checked; a match whose first head is missing is skipped
				// as a whole.
				if (fightGroupItem == null) {
					continue;
				}
				if (i < round - 1) {
					// A slot's Line is shown when its fighter won, tracing that fighter's path up
					// the bracket.
					fightGroupItem.nodeLine.gameObject.SetActive(fightInfo2.Fighter1.PlayerID == fightInfo2.Winner);
					// The local player's name is tinted yellow through rich-text color tags.
					if (fightInfo2.Fighter1.PlayerID == playerID) {
						fightGroupItem.labelName.text = $"<color=yellow>{fightInfo2.Fighter1.NickName}</color>";
					} else {
						fightGroupItem.labelName.text = fightInfo2.Fighter1.NickName;
					}
					fightGroupItem2.nodeLine.gameObject.SetActive(fightInfo2.Fighter2.PlayerID == fightInfo2.Winner);
					if (fightInfo2.Fighter2.PlayerID == playerID) {
						fightGroupItem2.labelName.text = $"<color=yellow>{fightInfo2.Fighter2.NickName}</color>";
					} else {
						fightGroupItem2.labelName.text = fightInfo2.Fighter2.NickName;
					}
					fightRecordItem.btnLight.gameObject.SetActive(true);
					fightRecordItem.btnGray.gameObject.SetActive(false);
				} else if (i == round - 1) {
					fightGroupItem.nodeLine.gameObject.SetActive(false);
					if (fightInfo2.Fighter1.PlayerID == playerID) {
						fightGroupItem.labelName.text = $"<color=yellow>{fightInfo2.Fighter1.NickName}</color>";
					} else {
						fightGroupItem.labelName.text = fightInfo2.Fighter1.NickName;
					}
					fightGroupItem2.nodeLine.gameObject.SetActive(false);
					fightGroupItem2.nodeLine.gameObject.SetActive(fightInfo2.Fighter2.PlayerID == fightInfo2.Winner);
					if (fightInfo2.Fighter2.PlayerID == playerID) {
						fightGroupItem2.labelName.text = $"<color=yellow>{fightInfo2.Fighter2.NickName}</color>";
					} else {
						fightGroupItem2.labelName.text = fightInfo2.Fighter2.NickName;
					}
					fightRecordItem.btnLight.gameObject.SetActive(false);
					fightRecordItem.btnGray.gameObject.SetActive(true);
				} else {
					fightGroupItem.nodeLine.gameObject.SetActive(false);
					fightGroupItem.labelName.text = string.Empty;
					fightGroupItem2.nodeLine.gameObject.SetActive(false);
					fightGroupItem2.labelName.text = string.Empty;
					fightRecordItem.btnLight.gameObject.SetActive(false);
					fightRecordItem.btnGray.gameObject.SetActive(true);
				}
				// Keeps the final, match 30, as the last match visited. If the final's first head
				// is missing, fightInfo stays null and the champion head is left unchanged.
				if (i == matchesPerRound.Length - 1 && j == matchCount - 1) {
					fightInfo = fightInfo2;
				}
			}
		}
		if (fightInfo == null) {
			return;
		}
		// round 6 is one past the last round, meaning the final is decided, so the winner's avatar
		// goes into the champion slot; any other round clears and hides that slot.
		if (round == matchesPerRound.Length + 1) {
			Fighter fighter = ((fightInfo.Winner == fightInfo.Fighter1.PlayerID) ? fightInfo.Fighter1 : fightInfo.Fighter2);
			FightGroupItem winItem = _fightGroupItems[_fightGroupItems.Count - 1];
			// The sprite arrives through a callback; winItem is captured so the callback writes to
			// the champion head.
			FarmTool.LoadHeadIcon(fighter.Avatar, delegate(Sprite spriteFrame) {
				Image component3 = winItem.transform.Find("Mask/Sprite").GetComponent<Image>();
				component3.sprite = spriteFrame;
				component3.gameObject.SetActive(true);
			});
		} else {
			FightGroupItem fightGroupItem3 = _fightGroupItems[_fightGroupItems.Count - 1];
			Image component = fightGroupItem3.transform.Find("Mask/Sprite").GetComponent<Image>();
			component.sprite = null;
			component.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The record and period buttons are always shown or hidden together.
	/// </summary>
	public void SetBtnRecordActive(bool active) {
		_btnRecord.gameObject.SetActive(active);
		_btnPeriod.gameObject.SetActive(active);
	}

	/// <summary>
	/// Shows pairings only: every slot gets its name with no winner line, every replay control is
	/// gray, and the champion head is cleared. Unlike SetFights, a null FightInfo or fighter just
	/// leaves that name empty, but fights still needs entries up to index 30.
	/// </summary>
	public void SetFightInMatch(List<FightInfo> fights) {
		if (fights == null || fights.Count == 0) {
			return;
		}
		int playerID = CacheManager.GetData<Player>().PlayerID;
		int[] matchesPerRound = new int[5] { 16, 8, 4, 2, 1 };
		int matchIndex = 0;
		for (int i = 0; i < matchesPerRound.Length; i++) {
			int matchCount = matchesPerRound[i];
			for (int j = 0; j < matchCount; j++) {
				FightGroupItem fightGroupItem = _fightGroupItems[matchIndex * 2];
				FightGroupItem fightGroupItem2 = _fightGroupItems[matchIndex * 2 + 1];
				FightInfo fightInfo = fights[matchIndex];
				FightRecordItem fightRecordItem = _fightRecords[matchIndex];
				matchIndex++;
				if (fightGroupItem == null) {
					continue;
				}
				string value = string.Empty;
				string value2 = string.Empty;
				if (fightInfo != null) {
					if (fightInfo.Fighter1 != null) {
						value = fightInfo.Fighter1.NickName;
					}
					if (fightInfo.Fighter2 != null) {
						value2 = fightInfo.Fighter2.NickName;
					}
				}
				fightGroupItem.nodeLine.gameObject.SetActive(false);
				if (fightInfo != null && fightInfo.Fighter1 != null && fightInfo.Fighter1.PlayerID == playerID) {
					fightGroupItem.labelName.text = $"<color=yellow>{value}</color>";
				} else {
					fightGroupItem.labelName.text = value;
				}
				fightGroupItem2.nodeLine.gameObject.SetActive(false);
				if (fightInfo != null && fightInfo.Fighter2 != null && fightInfo.Fighter2.PlayerID == playerID) {
					fightGroupItem2.labelName.text = $"<color=yellow>{value2}</color>";
				} else {
					fightGroupItem2.labelName.text = value2;
				}
				fightRecordItem.btnLight.gameObject.SetActive(false);
				fightRecordItem.btnGray.gameObject.SetActive(true);
			}
		}
		FightGroupItem fightGroupItem3 = _fightGroupItems[_fightGroupItems.Count - 1];
		Image component = fightGroupItem3.transform.Find("Mask/Sprite").GetComponent<Image>();
		component.sprite = null;
		component.gameObject.SetActive(false);
	}

	public void SetRewardRankItem(int rank, ColosseumRewardItem rewardItem) {
		// rank is 1-based, so ranks 1 to 4 map to rows 0 to 3; a null rewardItem hides the row.
		RewardRankItem rewardRankItem = _rewardRankItems[rank - 1];
		rewardRankItem.SetReward(rewardItem);
	}

	public void SetMessage(string value) {
		_labelMesage.text = value;
	}

	public void SetMessageGaming(string value) {
		_labelMesageGaming.text = value;
	}

	public void ShowView(Action action = null) {
		_nodeViewRoot.gameObject.SetActive(true);
		// The callback runs right after the root is toggled, within the same call.
		action?.Invoke();
	}

	public void HideView(Action action = null) {
		_nodeViewRoot.gameObject.SetActive(false);
		action?.Invoke();
	}

	public void SetProgress(string value) {
		_labelProgress.text = value;
	}

	public void SetTitle(string value) {
		_labelTitle.text = value;
	}

	/// <summary>
	/// Non-empty text replaces both the matching bubble and the countdown bar. Empty text hides the
	/// label and the countdown but leaves the matching bubble as it is.
	/// </summary>
	public void SetStatuInfo(string value) {
		_labelStatu.text = value;
		if (string.IsNullOrEmpty(value)) {
			_labelStatu.gameObject.SetActive(false);
			_labelStatuTime.transform.parent.gameObject.SetActive(false);
		} else {
			_labelStatu.gameObject.SetActive(true);
			_labelMatching.transform.parent.gameObject.SetActive(false);
			_labelStatuTime.transform.parent.gameObject.SetActive(false);
		}
	}

	public void SetMatchingInfo(string value) {
		_labelMatching.text = value;
		// The matching bubble is visible only while its text is non-empty.
		_labelMatching.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(value));
	}

	public void SetStatuMessage(string value) {
		_labelStatuMessage.text = value;
	}

	public void SetStatuInfoTime(int round, string value) {
		_labelStatu.gameObject.SetActive(false);
		_labelStatuTime.transform.parent.gameObject.SetActive(true);
		// round is treated as a power of two: activeIndex = log2(round) - 1, so 32 gives 4, 16
		// gives 3 and 2 gives 0. The cast truncates, so 6 gives 1.
		_roundState.activeIndex = (int)(Math.Log(round, 2.0) - 1.0);
		_labelStatuTime.text = value;
	}

	public void SetBtnFightActive(bool active) {
		_btnFight.transform.gameObject.SetActive(active);
	}

	/// <summary>
	/// ShowRecordEmpty and ShowRecordFight set the empty placeholder, the bracket node and the
	/// fight node to opposite states.
	/// </summary>
	public void ShowRecordEmpty() {
		_nodeRecordEmpty.gameObject.SetActive(true);
		_nodeRecordFighters.gameObject.SetActive(false);
		_nodeRecordFight.gameObject.SetActive(false);
	}

	public void ShowRecordFight() {
		_nodeRecordEmpty.gameObject.SetActive(false);
		_nodeRecordFighters.gameObject.SetActive(true);
		_nodeRecordFight.gameObject.SetActive(true);
	}

	public void ShowRecordFighterActive(bool active) {
		_nodeRecordFighters.gameObject.SetActive(active);
	}

	/// <summary>
	/// After InitFight only the Fight skeleton is visible; its starting animation is set to loop
	/// "animation".
	/// </summary>
	private void InitFightAnim() {
		_idleSkeleton.transform.gameObject.SetActive(false);
		_fightSkeleton.transform.gameObject.SetActive(true);
		_leftWinSkeleton.transform.gameObject.SetActive(false);
		_rightWinSkeleton.transform.gameObject.SetActive(false);
		_fightSkeleton.startingAnimation = "animation";
		_fightSkeleton.startingLoop = true;
	}

	public void ShowRecordFightingActive(bool active) {
		if (active) {
			_nodeFightRoot.gameObject.SetActive(true);
		} else {
			_nodeFightRoot.gameObject.SetActive(false);
		}
	}

	public void SetToggleGroupIndex(int index) {
	}

	private void OnToggleGroupChange(int index) {
		presenter.OnToggleGroupChange(index);
	}

	public void SetFighterListData(List<Fighter> data) {
		// The adapter keeps this list by reference, not as a copy.
		_fighterListAdapter.SetData(data);
		_listWidgetFighter.Repaint();
	}

	public void RefreshFighterList() {
		_listWidgetFighter.Refresh();
	}
}

/// <summary>
/// Wraps one rank row with three reward slots, Reward0 to Reward2.
/// </summary>
public class RewardRankItem {
	public Transform transform;
	public List<RewardItem> rewardItems = new List<RewardItem>();

	public RewardRankItem(Transform node) {
		transform = node;
		for (int i = 0; i < 3; i++) {
			RewardItem item = new RewardItem(transform.Find("Reward" + i));
			rewardItems.Add(item);
		}
	}

	/// <summary>
	/// Fills the slots from rankReward.RewardItems in order: slots beyond its count are hidden and
	/// items beyond the third aren't shown. With two items, Reward0 and Reward1 show a count and an
	/// icon, and Reward2 is hidden.
	/// </summary>
	public void SetReward(ColosseumRewardItem rankReward) {
		if (rankReward != null) {
			transform.gameObject.SetActive(true);
			for (int i = 0; i < rewardItems.Count; i++) {
				RewardItem rewardItem = rewardItems[i];
				if (i < rankReward.RewardItems.Count) {
					Item item = rankReward.RewardItems[i];
					rewardItem.transform.gameObject.SetActive(true);
					rewardItem.labelCount.text = item.ItemCount.ToString();
					string itemIconPath = IconUtil.GetItemIconPath(item.ItemFrom, item.ItemID);
					Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(itemIconPath);
					rewardItem.spriteIcon.sprite = sprite;
					((Graphic)rewardItem.spriteIcon).SetNativeSize();
				} else {
					rewardItem.transform.gameObject.SetActive(false);
				}
			}
		} else {
			transform.gameObject.SetActive(false);
		}
	}
}

public class RewardItem {
	public Transform transform;
	public Text labelCount;
	public Image spriteIcon;

	public RewardItem(Transform node) {
		transform = node;
		labelCount = transform.Find("LabelCount").GetComponent<Text>();
		spriteIcon = transform.Find("Sprite").GetComponent<Image>();
	}
}

/// <summary>
/// Supplies the list widget: the row count comes from _data and rows are filled in OnElementUpdate,
/// while OnElementRepaint does nothing.
/// </summary>
public class FighterListAdapter : IUIListAdapter<FighterListItem> {
	private List<Fighter> _data;
	private ICompetitionPresenter presenter;

	public void SetPresenter(ICompetitionPresenter presenter) {
		this.presenter = presenter;
	}

	public void SetData(List<Fighter> data) {
		_data = data;
	}

	/// <summary>
	/// No data yet counts as zero rows, so the list can be drawn before SetData.
	/// </summary>
	public int GetElementCount() {
		if (_data == null) {
			return 0;
		}
		return _data.Count;
	}

	/// <summary>
	/// Each bound element gets one cancel listener. It reads fighterListItem.index when clicked,
	/// not when bound, so the row cancels whichever fighter it shows at click time. It finds the
	/// cached LiveStock by that fighter's StockNo.
	/// </summary>
	public FighterListItem OnElementBind(RectTransform transform) {
		FighterListItem fighterListItem = new FighterListItem();
		fighterListItem.Init(transform);
		// Withdraws the row's sign-up; the button shows only on the player's own row.
		fighterListItem.btnCancel.onClick.AddListener(delegate {
			presenter.OnFightCancel(CacheManager.GetData<List<LiveStock>>("LiveStocks").Find((LiveStock x) => x.StockNo == _data[fighterListItem.index].StockNo));
		});
		return fighterListItem;
	}

	public void OnElementRepaint(int index, FighterListItem element) { }

	/// <summary>
	/// Rows are filled here, so index must be within _data.
	/// </summary>
	public void OnElementUpdate(int index, FighterListItem element) {
		element.UpdateData(_data[index]);
	}
}

public class FighterListItem : UIListElement {
	private Transform _nodeContent;
	private Text _labelName;
	private Text _labelAnimalName;
	private Text _labelLevel;
	private Image _imageVipLevel;
	private Image _spriteAnimal;
	private Image _spriteIcon;
	private Text _labelWeight;
	public Button btnCancel;

	/// <summary>
	/// A null fighter hides the row's content. Otherwise it fills the name, level, weight, VIP icon
	/// by level, animal name and icon by AnimalNo, and the avatar through a callback. The fighter's
	/// AnimalNo must exist in AnimalConfig, because the found entry's name is read without a check.
	/// </summary>
	public void UpdateData(Fighter fighter) {
		if (fighter != null) {
			_nodeContent.gameObject.SetActive(true);
			_labelName.text = fighter.NickName;
			_labelLevel.text = $"LV.{fighter.Level}";
			_labelWeight.text = $"重量:<color=#ff4e00>{fighter.Weight}</color>斤";
			string path = $"Textures/IconVip/VIP{fighter.VipLevel}";
			_imageVipLevel.sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
			AnimalConfig data = CacheManager.GetData<AnimalConfig>();
			AnimalItem animalItem = data.data.Find((AnimalItem x) => x.AnimalNo == fighter.AnimalNo);
			_labelAnimalName.text = animalItem.AnimalName;
			btnCancel.gameObject.SetActive(fighter.PlayerID == CacheManager.GetData<Player>().PlayerID);
			string animalIcon = IconUtil.GetAnimalIcon(fighter.AnimalNo);
			Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(animalIcon);
			_spriteAnimal.sprite = sprite;
			FarmTool.LoadHeadIcon(fighter.Avatar, delegate(Sprite spriteFrame) {
				_spriteIcon.sprite = spriteFrame;
			});
		} else {
			_nodeContent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Caches the element's child widgets once; UpdateData relies on these references.
	/// </summary>
	protected override void OnBind() {
		_nodeContent = transform.Find("Content");
		_labelName = transform.Find("Content/LabelName").GetComponent<Text>();
		_labelLevel = transform.Find("Content/LabelLevel").GetComponent<Text>();
		_labelWeight = transform.Find("Content/LabelWeight").GetComponent<Text>();
		_imageVipLevel = transform.Find("Content/ImageVipLevel").GetComponent<Image>();
		_spriteIcon = transform.Find("Content/Mask/Sprite").GetComponent<Image>();
		_spriteAnimal = transform.Find("Content/Animal/Sprite").GetComponent<Image>();
		_labelAnimalName = transform.Find("Content/Animal/LabelName").GetComponent<Text>();
		btnCancel = transform.Find("Content/BtnCancel").GetComponent<Button>();
	}
}

/// <summary>
/// One bracket name slot: the Line node shown for a winner and the name label.
/// </summary>
public class FightGroupItem {
	public Transform transform;
	public Transform nodeLine;
	public Text labelName;

	public FightGroupItem(Transform node) {
		transform = node;
		nodeLine = transform.Find("Line");
		labelName = transform.Find("LabelName").GetComponent<Text>();
	}
}

/// <summary>
/// One match's replay control: a gray node and a lit button, which SetFights and SetFightInMatch
/// show one at a time.
/// </summary>
public class FightRecordItem {
	public Transform transform;
	public Transform btnGray;
	public Button btnLight;

	public FightRecordItem(Transform node) {
		transform = node;
		btnGray = transform.Find("BtnGray");
		btnLight = transform.Find("BtnLight").GetComponent<Button>();
	}
}
