/*
 * Drives one player's on-board presentation in the single-player island game. The constructor
 * wires the floating coin label and bonus skeleton, BindViewNode caches the HUD widgets and builds
 * the buff icon table, and SetPlayerEntity swaps in a character model with four skeleton
 * animations. Idle, walk, hurt and attack share currentSpine so that one animation object is shown
 * at a time, while playerStatu remembers idle or walk so a newly set model resumes that state.
 * Hurt and attack loop until their Complete events have fired twice, then fall back to idle. Buff
 * icons, drop items and coin changes are animated with DOTween sequences, and drop items are
 * pooled in dropItems for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Common;
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Spine.Unity;

namespace Game.IslandSingleGame
{
    public class SingleGamePlayer
    {
        public AdventureSinglePlayer adventurePlayer;
        public Transform transform;
        public Transform nodeEntity;
        public Transform nodeView;
        public Text labelName;
        public Text labelCoin;
        public int maxCoin;
        public Image spriteHp;
        public Text labelStep;
        public Image spriteHead;
        public SkeletonAnimation spineWalk;
        public SkeletonAnimation spineIdle;
        public SkeletonAnimation spineHurt;
        public SkeletonAnimation spineAttack;
        public SkeletonAnimation currentSpine;
        /// <summary>
        /// 0 means idle and 1 means walk. DoIdle and DoWalk set it even before a model exists, and
        /// SetPlayerEntity reads it to choose the state a new model starts in.
        /// </summary>
        int playerStatu;
        /// <summary>
        /// A value of 2 mirrors the model to face negative x; any other value faces it toward
        /// positive x.
        /// </summary>
        public int direction = 1;
        public Transform nodeCount;
        public Image spriteCount;
        /// <summary>
        /// Keyed by the names GetBuffEffectType returns and filled once in BindViewNode.
        /// </summary>
        public Dictionary<string, BuffItem> buffIcons = new Dictionary<string, BuffItem>();
        /// <summary>
        /// Icons currently visible, in display order; an icon's index here is its horizontal slot.
        /// </summary>
        public List<BuffItem> showBuffIcons = new List<BuffItem>();

        /// <summary>
        /// Hidden drop items waiting to be reused by ShowDropItems.
        /// </summary>
        public List<DropItem> dropItems = new List<DropItem>();
        public Text labelCoinChange;
        public Dictionary<string, SingleMapEffect> buffEffects = new Dictionary<string, SingleMapEffect>();
        public SkeletonGraphic skeletonBuffPlus;
        public Transform nodeAuto;

        /// <summary>
        /// Set by DoHurt and DoAttack and invoked from the skeleton Complete handlers; each is
        /// cleared after its second completion, so later loops call nothing.
        /// </summary>
        System.Action _hurtCompleteCallback;
        System.Action _attackCompleteCallback;

        /// <summary>
        /// node is the player's board object and must have children named Coin, a Text, and
        /// BuffPlus, a SkeletonGraphic.
        /// </summary>
        public SingleGamePlayer(Transform node)
        {
            this.transform = node;
            labelCoinChange = node.Find("Coin").GetComponent<Text>();
            labelCoinChange.gameObject.SetActive(false);
            skeletonBuffPlus = node.Find("BuffPlus").GetComponent<SkeletonGraphic>();
            skeletonBuffPlus.gameObject.SetActive(false);
            // Initializing first makes AnimationState available, so the Complete handler can be
            // attached; that handler hides the bonus animation after each play.
            skeletonBuffPlus.Initialize(false);
            skeletonBuffPlus.AnimationState.Complete += OnAnimBuffPlusComplete;
        }
        public void BindViewNode(Transform viewNode)
        {
            this.nodeView = viewNode;
            labelName = nodeView.Find("LabelName").GetComponent<Text>();
            labelCoin = nodeView.Find("LabelCoin").GetComponent<Text>();
            spriteHp = nodeView.Find("SpriteHp").GetComponent<Image>();
            labelStep = nodeView.Find("LabelStep").GetComponent<Text>();
            spriteHead = nodeView.Find("Sprite").GetComponent<Image>();
            nodeCount = nodeView.Find("Count");
            spriteCount = nodeView.Find("Count/SpriteCount").GetComponent<Image>();
            nodeAuto = nodeView.Find("NodeAuto");
            // Each name must match a child named Buff plus that name under Buff. Dictionary.Add
            // throws on a duplicate key, so this binding can run only once per player.
            string[] buffsName = new string[] { "Dice", "HurtAdd", "Stop", "HurtDel", "Muteki", "Violent", "Plunder", "Sanctions" };
            Transform nodeBuff = nodeView.Find("Buff");
            for (int i = 0; i < buffsName.Length; i++)
            {
                string buffName = buffsName[i];
                Transform buffTran = nodeBuff.Find("Buff" + buffName);
                buffTran.gameObject.SetActive(false);
                buffIcons.Add(buffName, new BuffItem(buffTran));
            }
            StopCount();
        }
        public void DestroyPlayerEntity()
        {
            if (nodeEntity != null)
            {
                UnityEngine.Object.Destroy(nodeEntity.gameObject);
                nodeEntity = null;
            }

        }
        /// <summary>
        /// Destroys any previous model before taking the new one. currentSpine is cleared so the
        /// idle or walk call below treats every skeleton as not yet shown and activates one.
        /// </summary>
        public void SetPlayerEntity(Transform nodeEntity)
        {
            if (this.nodeEntity != null)
            {
                UnityEngine.Object.Destroy(this.nodeEntity.gameObject);
            }
            currentSpine = null;

            this.nodeEntity = nodeEntity;
            spineIdle = this.nodeEntity.Find("Idle").GetComponent<SkeletonAnimation>();
            spineWalk = this.nodeEntity.Find("Walk").GetComponent<SkeletonAnimation>();
            spineHurt = this.nodeEntity.Find("Hurt").GetComponent<SkeletonAnimation>();
            spineAttack = this.nodeEntity.Find("Attack").GetComponent<SkeletonAnimation>();
            spineIdle.gameObject.SetActive(false);
            spineWalk.gameObject.SetActive(false);
            spineHurt.gameObject.SetActive(false);
            spineAttack.gameObject.SetActive(false);
            // These completion events drive the two-loop countdowns that DoHurt and DoAttack set
            // up.
            spineAttack.AnimationState.Complete += OnAnimAttackComplete;
            spineHurt.AnimationState.Complete += OnAnimHurtComplete;
            // Restores the state last set by DoIdle or DoWalk; hurt and attack are not remembered.
            if (playerStatu == 0)
            {
                this.DoIdle();
            }
            else
            {
                this.DoWalk();
            }
        }
        public void StartCount(long startTime, long endTime)
        {
        }

        /// <summary>
        /// Updates the countdown fill each frame from DateTime ticks, which run at 10,000,000 per
        /// second. With 35,000,000 of 100,000,000 ticks left, leftTime is 3 and fillAmount is 0.35.
        /// Once now passes endTime the fill is clamped to 0 and the routine ends.
        /// </summary>
        IEnumerator DoCountRoutine(long startTime, long endTime)
        {
            while (true)
            {
                long nowTime = System.DateTime.Now.Ticks;
                //剩余时间以秒为单位
                int leftTime = Mathf.FloorToInt((endTime - nowTime) / 10000000);
                leftTime = Mathf.Max(0, leftTime);
                //剩余百分比
                float spriteProgress = (float)(endTime - nowTime) / (float)(endTime - startTime);
                spriteProgress = Mathf.Max(0, spriteProgress);
                spriteCount.fillAmount = spriteProgress;
                if (nowTime > endTime)
                {
                    yield break;
                }
                yield return null;
            }

        }
        public void StopCount()
        {
        }
        /// <summary>
        /// Shows or refreshes one buff icon: it pops out at worldPosition and slides into the last
        /// slot. BindViewNode must run first so that buffIcons holds every mapped name.
        /// </summary>
        public void AddBuffIcon(PlayerBuff buff, Vector2 worldPosition)
        {
            string buffEffectType = GetBuffEffectType(buff);
            // The indexer throws for an unknown key; GetBuffEffectType returns null for an
            // unmapped buff, which is left as a null item so the check below skips it.
            BuffItem buffItem = buffEffectType != null ? buffIcons[buffEffectType] : null;
            if (buffItem != null)
            {
                // A buff that is already shown moves to the end: the other icons close the gap at
                // once, then this icon takes the last slot.
                if (showBuffIcons.Contains(buffItem))
                {
                    showBuffIcons.Remove(buffItem);
                    //重新排序图标
                    UpdateBuffIconsPostion();
                    //添加到数组末尾
                    showBuffIcons.Add(buffItem);
                }
                else
                {
                    showBuffIcons.Add(buffItem);
                }
                buffItem.node.gameObject.SetActive(true);
                buffItem.labelCount.text = buff.Buff.Round.ToString();
                // The round count is shown only when more than one round remains.
                buffItem.labelCount.gameObject.SetActive(buff.Buff.Round > 1);
                //转换为图标下的本地坐标转换
                buffItem.node.localPosition = buffItem.node.parent.InverseTransformPoint(worldPosition);
                int index = showBuffIcons.Count - 1;
                // Slot x is half a width, plus index widths, plus 3 units per gap. With width 40
                // and index 2 this is 20 + 80 + 6 = 106.
                Vector2 targetPosition = new Vector2(buffItem.node.rect.width * 0.5f + buffItem.node.rect.width * index + index * 3, 0);
                // Pops from zero to double size in 0.2s, settles to normal size in 0.1s, then
                // moves into its slot over 0.5s.
                buffItem.node.localScale = Vector3.zero;
                var seq = DOTween.Sequence();
                seq.Append(buffItem.node.DOScale(2, 0.2f));
                seq.Append(buffItem.node.DOScale(1, 0.1f));
                seq.Append(buffItem.node.DOLocalMove(targetPosition, 0.5f));
            }

        }
        /// <summary>
        /// Snaps every visible icon to the slot for its list index without a tween, using the same
        /// spacing as AddBuffIcon.
        /// </summary>
        public void UpdateBuffIconsPostion()
        {
            for (int i = 0; i < showBuffIcons.Count; i++)
            {
                BuffItem buffItem = showBuffIcons[i];
                int index = i;
                Vector2 targetPosition = new Vector2(buffItem.node.rect.width * 0.5f + buffItem.node.rect.width * index + index * 3, 0);
                buffItem.node.localPosition = targetPosition;
            }
        }
        /// <summary>
        /// Replaces the whole icon row with the given buffs and places them instantly in list
        /// order. Buffs that map to no icon are skipped and take no slot.
        /// </summary>
        public void SetBuffIcons(List<PlayerBuff> buffs)
        {
            for (int i = 0; i < showBuffIcons.Count; i++)
            {
                showBuffIcons[i].node.gameObject.SetActive(false);
            }
            showBuffIcons.Clear();
            for (int i = 0; i < buffs.Count; i++)
            {
                PlayerBuff buff = buffs[i];
                string buffEffectType = GetBuffEffectType(buff);
                BuffItem buffItem = buffEffectType != null ? buffIcons[buffEffectType] : null;
                if (buffItem != null)
                {
                    showBuffIcons.Add(buffItem);
                    buffItem.node.gameObject.SetActive(true);
                    buffItem.labelCount.text = buff.Buff.Round.ToString();
                    buffItem.labelCount.gameObject.SetActive(buff.Buff.Round > 1);
                    int index = showBuffIcons.Count - 1;
                    //设置图标在横轴
                    Vector2 targetPosition = new Vector2(buffItem.node.rect.width * 0.5f + buffItem.node.rect.width * index + index * 3, 0);
                    buffItem.node.localPosition = targetPosition;
                }
            }
        }
        /// <summary>
        /// Maps a buff to its icon name. StepEffect depends on Value: above 1 gives HurtAdd, and 1
        /// or below gives HurtDel. Any other enum returns null, which callers treat as no icon.
        /// </summary>
        string GetBuffEffectType(PlayerBuff buff)
        {
            if (buff.Buff.Enum == (int)BuffEnum.ProtectDice)
            {
                return "Dice";
            }
            else if (buff.Buff.Enum == (int)BuffEnum.Muteki)
            {
                return "Muteki";
            }
            else if (buff.Buff.Enum == (int)BuffEnum.StepEffect)
            {
                if (buff.Buff.Value > 1)
                {
                    return "HurtAdd";
                }
                else
                {
                    return "HurtDel";
                }

            }
            else if (buff.Buff.Enum == (int)BuffEnum.Stop)
            {
                return "Stop";
            }
            else if (buff.Buff.Enum == (int)BuffEnum.Violent)
            {
                return "Violent";
            }
            else if (buff.Buff.Enum == (int)BuffEnum.Plunder)
            {
                return "Plunder";
            }
            else if (buff.Buff.Enum == (int)BuffEnum.Sanctions)
            {
                return "Sanctions";
            }
            return null;
        }
        /// <summary>
        /// 显示奖励（道具掉落后放大弹出,再缩小,然后飞回并自动消失）
        /// </summary>
        public void ShowDropItems(List<Item> items, Vector2 worldPosition)
        {
            // The stagger delay uses the loop index i, so skipped entries still leave a 0.4s gap;
            // for example, the third entry starts after 0.8s.
            for (int i = 0; i < items.Count; i++)
            {
                DropItem dropItem;
                Item item = items[i];

                // Gold ore goods and coins get no drop icon.
                if (item.ItemFrom == ItemFromId.Goods && item.ItemID == (int)GoodsId.GoldOre)
                {//金件
                    continue;
                }
                //金币不显示
                if (item.ItemID == (int)Currency.Coin)
                {
                    continue;
                }
                // Reuses a pooled item when one is available. Otherwise it clones the DropItem
                // template under the same parent, with the template's scale.
                if (dropItems.Count > 0)
                {
                    dropItem = dropItems[0];
                    dropItems.RemoveAt(0);
                }
                else
                {
                    Transform dropItemSource = nodeView.Find("DropItem");
                    Transform obj = UnityEngine.Object.Instantiate(dropItemSource);
                    dropItem = new DropItem(obj);
                    dropItem.node.SetParent(dropItemSource.parent);
                    dropItem.node.localScale = dropItemSource.localScale;
                }
                if (dropItem != null)
                {
                    float delayTime = i * 0.4f;
                    dropItem.node.gameObject.SetActive(true);
                    dropItem.labelCount.text = item.ItemCount.ToString();
                    dropItem.node.localPosition = dropItem.node.parent.InverseTransformPoint(worldPosition);
                    // The icon is drawn at 80% of the per-source icon scale.
                    dropItem.sprite.transform.localScale = IconUtil.GetItemIconScale(item.ItemFrom) * 0.8f * Vector3.one;
                    Sprite icon = ResManager.Instance.Load<Sprite>(IconUtil.GetItemIconPath(item.ItemFrom, item.ItemID));
                    dropItem.sprite.sprite = icon;
                    Vector2 targetPosition = Vector2.zero;
                    dropItem.node.localScale = 0 * Vector2.zero;
                    // Waits for the stagger delay, grows to 2.5 over 0.4s, shrinks to 0.8 over
                    // 0.4s, flies to the parent's local origin over 0.6s, then hides and returns
                    // to the pool.
                    var seq = DOTween.Sequence();

                    seq.Append(dropItem.node.DOScale(2.5f, 0.4f).SetDelay(delayTime));
                    seq.Append(dropItem.node.DOScale(0.8f, 0.4f));
                    seq.Append(dropItem.node.DOLocalMove(targetPosition, 0.6f));
                    // dropItem is declared inside the loop, so each callback returns its own item
                    // to the pool.
                    seq.AppendCallback(() =>
                    {
                        dropItem.node.gameObject.SetActive(false);
                        dropItems.Add(dropItem);
                    });
                }
            }
        }
        public void SetDirection(int direction1)
        {
            direction = direction1;
        }
        /// <summary>
        /// Sets the idle state and faces the model by direction, then swaps the visible skeleton
        /// only when it changes. With no model loaded, only playerStatu is updated.
        /// </summary>
        public void DoIdle()
        {
            playerStatu = 0;
            if (!nodeEntity)
            {
                return;
            }
            if (direction == 2)
            {
                nodeEntity.localScale = new Vector2(-Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            else
            {
                nodeEntity.localScale = new Vector2(Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            SkeletonAnimation sp = null;
            sp = spineIdle;
            if (currentSpine != sp)
            {
                // The bool cast uses Unity's object check, which is false for a destroyed
                // component as well as for null.
                if ((bool)currentSpine)
                {
                    currentSpine.gameObject.SetActive(false);
                }
                currentSpine = sp;
                currentSpine.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Works like DoIdle, but with the walk skeleton and state 1.
        /// </summary>
        public void DoWalk()
        {
            playerStatu = 1;
            if (!nodeEntity)
            {
                return;
            }
            if (direction == 2)
            {
                nodeEntity.localScale = new Vector2(-Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            else
            {
                nodeEntity.localScale = new Vector2(Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            if (currentSpine != spineWalk)
            {
                if ((bool)currentSpine)
                {
                    currentSpine.gameObject.SetActive(false);
                }
                currentSpine = spineWalk;
                currentSpine.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Plays the hurt loop twice, then returns to idle. playerStatu is left unchanged, so a
        /// model swapped in mid-hurt resumes idle or walk.
        /// </summary>
        public void DoHurt()
        {
            if (!nodeEntity)
            {
                return;
            }
            if (direction == 2)
            {
                nodeEntity.localScale = new Vector2(-Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            else
            {
                nodeEntity.localScale = new Vector2(Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }

            if (currentSpine != spineHurt)
            {
                if ((bool)currentSpine)
                {
                    currentSpine.gameObject.SetActive(false);
                }
                currentSpine = spineHurt;
                currentSpine.gameObject.SetActive(true);
            }
            //受击动画初始完成导致循环动画只播一次，所以这里再重新Init，让循环动画正常播放
            spineHurt.Initialize(false);

            spineHurt.AnimationState.SetAnimation(0, spineHurt.AnimationName, true);
            // The callback captures count. The first Complete replays the hit sound and the second
            // switches to idle, so the sound plays once at the start and once between the loops.
            int allCount = 2;
            int count = 0;
            // Model IDs above 4 use the girl hit sound; all others use the boy sound.
            if (adventurePlayer.ModelID > 4)
            {
                AudioPlusManager.Instance.PlaySfx("Audios/girl_hit");
            }
            else
            {
                AudioPlusManager.Instance.PlaySfx("Audios/boy_hit");
            }
            _hurtCompleteCallback = () =>
            {
                count++;
                if (count == allCount)
                {
                    DoIdle();
                    _hurtCompleteCallback = null;
                }
                else
                {
                    if (adventurePlayer.ModelID > 4)
                    {
                        AudioPlusManager.Instance.PlaySfx("Audios/girl_hit");
                    }
                    else
                    {
                        AudioPlusManager.Instance.PlaySfx("Audios/boy_hit");
                    }
                }
            };
        }
        void OnAnimHurtComplete(Spine.TrackEntry trackEntry)
        {
            if (_hurtCompleteCallback != null)
            {
                _hurtCompleteCallback();
            }
        }
        /// <summary>
        /// Works like DoHurt without sound: the attack animation loops, and the second Complete
        /// returns the model to idle.
        /// </summary>
        public void DoAttack()
        {
            if (!nodeEntity)
            {
                return;
            }
            if (direction == 2)
            {
                nodeEntity.localScale = new Vector2(-Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            else
            {
                nodeEntity.localScale = new Vector2(Mathf.Abs(nodeEntity.localScale.x), nodeEntity.localScale.y);
            }
            if (currentSpine != spineAttack)
            {
                if ((bool)currentSpine)
                {
                    currentSpine.gameObject.SetActive(false);
                }
                currentSpine = spineAttack;
                currentSpine.gameObject.SetActive(true);
            }
            spineAttack.AnimationState.SetAnimation(0, spineAttack.AnimationName, true);
            int allCount = 2;
            int count = 0;
            _attackCompleteCallback = () =>
            {
                count++;
                if (count == allCount)
                {
                    DoIdle();
                    _attackCompleteCallback = null;
                }
            };
        }
        void OnAnimAttackComplete(Spine.TrackEntry trackEntry)
        {
            if (_attackCompleteCallback != null)
            {
                _attackCompleteCallback();
            }
        }

        public void SetMaxCoin(int coin)
        {

            maxCoin = coin;
        }
        /// <summary>
        /// Shows the current coin total from adventurePlayer, which must be assigned before this
        /// call.
        /// </summary>
        public void UpdateCoin()
        {
            labelCoin.text = string.Format("{0}", adventurePlayer.NowCoin);
        }

        /// <summary>
        /// Floats a coin delta above the player. A gain shows the amount plus half of it, and a
        /// loss shows the amount plus a quarter of its size, using integer division toward zero:
        /// +10 gives +10 and +5, and -10 gives -10 and +2. Zero shows +0 when isAdd is true and
        /// miss otherwise.
        /// </summary>
        public void ShowCoinChange(int change, bool isAdd)
        {
            //防止多次动画抢占
            labelCoinChange.transform.DOKill(false);
            if (change > 0)
            {
                labelCoinChange.color = Color.green;
                labelCoinChange.text = string.Format("+{0}\n<size=22> +{1}</size>", change, change / 2);
            }
            else if (change < 0)
            {
                labelCoinChange.color = Color.red;
                labelCoinChange.text = string.Format("{0}\n<size=22> +{1}</size>", change, Math.Abs(change / 4));
            }
            else
            {
                if (isAdd)
                {
                    labelCoinChange.color = Color.green;
                    labelCoinChange.text = string.Format("+{0}\n<size=22> +{1}</size>", change, change / 2);
                }
                else
                {
                    labelCoinChange.color = Color.red;
                    labelCoinChange.text = string.Format("{0}\n<size=22> +{1}</size>", "miss", 0);
                }
            }
            labelCoinChange.gameObject.SetActive(true);
            //挂到棋盘上
            labelCoinChange.transform.SetParent(transform.parent);
            //置于最顶层
            labelCoinChange.transform.SetSiblingIndex(transform.parent.childCount - 1);

            // The label now shares the player's parent, so adding the player's local position
            // places it one unit above the player.
            labelCoinChange.transform.localScale = new Vector3(0.01f, 0.01f);
            labelCoinChange.transform.localPosition = new Vector3(0, 1f)    //上移
                 + transform.localPosition;                        //自身所在位置    
            // The whole sequence lasts 1.8s before the label hides.
            var seq = DOTween.Sequence();
            seq.Append(labelCoinChange.transform.DOScale(0.03f, 0.4f));      //缩放至3倍
            seq.Append(labelCoinChange.transform.DOScale(0.01f, 0.4f));      //缩小
            seq.Append(labelCoinChange.transform.DOLocalMove(new Vector3(0, 2f) +   //上移至两格
                                                       transform.localPosition, 0.5f).SetEase(Ease.Linear));      //上浮0.5f
            seq.Append(labelCoinChange.transform.DOLocalMove(new Vector3(0, 2.5f) + //上移至2.5格
                                                       transform.localPosition, 0.5f).SetEase(Ease.Linear));
            seq.AppendCallback(() =>
            {
                labelCoinChange.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 金币出现双倍,和自定义动画
        /// </summary>
        public void ShowBuffPlus(bool isAdd)
        {
            // Resets the pose and tracks so that baoji plays once from the start over the player,
            // on top of the board. The Complete handler attached in the constructor hides it
            // afterwards.
            skeletonBuffPlus.Skeleton.SetToSetupPose();
            skeletonBuffPlus.AnimationState.ClearTracks();
            skeletonBuffPlus.AnimationState.SetAnimation(0, "baoji", false);
            skeletonBuffPlus.gameObject.SetActive(true);
            skeletonBuffPlus.transform.SetParent(transform.parent);
            //置于最顶层
            skeletonBuffPlus.transform.SetSiblingIndex(skeletonBuffPlus.transform.parent.childCount - 1);
            skeletonBuffPlus.transform.localPosition = transform.localPosition;
        }
        void OnAnimBuffPlusComplete(Spine.TrackEntry trackEntry)
        {
            skeletonBuffPlus.gameObject.SetActive(false);
        }
        /// <summary>
        /// Kills the tweens on the coin change label's transform.
        /// </summary>
        public void StopHpChange()
        {
            labelCoinChange.transform.DOKill(false);
        }

        /// <summary>
        /// Clears the buff effect table and kills tweens on the player's own transform; buff icons
        /// and drop items are left as they are.
        /// </summary>
        public void Reset()
        {
            buffEffects.Clear();
            StopCount();

            transform.DOKill(false);
        }
    }
}
