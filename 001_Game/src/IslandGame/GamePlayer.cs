/*
 * Presents one player on the island map. It has an entity holding four Spine skeletons, of which
 * at most one is kept active. It also has a bound view with name, HP bar, step label, countdown
 * ring, buff icons and dead marker, plus a floating HP-change label. The constructor needs only
 * the player node, but bindViewNode must run before the countdown, buff, HP, Reset and
 * SetDeadActive calls, which use the view references. SetPlayerEntity may be called again to swap
 * models, and the stored direction and idle/walk state are reapplied to the new one. DoHurt plays
 * two hurt loops with a sound each, then falls back to DoIdle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Game.Common.FarmData;
using DG.Tweening;
using Spine;
using Game.Common;

namespace Game.IslandGame
{
    public class GamePlayer
    {
        public Transform node;
        public CanvasGroup canvasGroup;
        public AdventurePlayer adventurePlayer;
        public Transform nodeEntity;
        public Transform nodeView;
        public Transform nodeCount;
        public Text labelName;
        public Text labelHp;
        public Image spriteHp;
        public Text labelStep;
        public Image spriteHead;
        public SkeletonAnimation spineWalk;
        public SkeletonAnimation spineIdle;
        public SkeletonAnimation spineHurt;
        public SkeletonAnimation spineAttack;
        public Image spriteCount;
        /// <summary>
        /// Replaced on every DoHurt and run on each Complete event of the hurt skeleton; replacing
        /// it starts a fresh count, so a second hit during a hurt animation restarts the two-loop
        /// sequence.
        /// </summary>
        private Action _hurtCompleteCallback;
        /// <summary>
        /// The skeleton whose GameObject is active; the Do* methods deactivate it before activating
        /// another, which keeps at most one visible.
        /// </summary>
        public SkeletonAnimation currentSpine;
        /// <summary>
        /// Only DoIdle and DoWalk write this, even when no entity is set, so SetPlayerEntity can
        /// restore the last of the two; DoHurt leaves it unchanged.
        /// </summary>
        private int playerStatu = PlayerStatu.Idle;
        public Text labelHpChange;
        /// <summary>
        /// Only the value of Direction.Left mirrors the entity, and Direction.Front has that same
        /// value 2, so it mirrors too; every other value faces with a positive x scale.
        /// </summary>
        public int direction = Direction.Right;
        /// <summary>
        /// Slot number to icon, filled in child order of the view's Buff node; the buff methods
        /// look up keys 0 to 4, so that node needs at least five children.
        /// </summary>
        public Dictionary<int, BuffItem> buffIcons = new Dictionary<int, BuffItem>();
        /// <summary>
        /// Icons currently shown, in display order; an icon's position in this list picks its
        /// horizontal slot.
        /// </summary>
        public List<BuffItem> showBuffIcons = new List<BuffItem>();
        public Transform nodeAuto;
        public Transform nodeDead;
        public Transform nodeModelDead;
        /// <summary>
        /// Only cleared here, in Reset; this class never hands its entries back to
        /// MapEffectManager.
        /// </summary>
        public Dictionary<string, MapEffect> buffEffects = new Dictionary<string, MapEffect>(); 

        /// <summary>
        /// Needs children named Hp (with a Text) and NodeDead under node; both start hidden.
        /// </summary>
        public GamePlayer(Transform node)
        {
            this.node = node;
            this.canvasGroup = this.node.GetComponent<CanvasGroup>();
            this.labelHpChange = node.Find("Hp").GetComponent<Text>();
            this.labelHpChange.gameObject.SetActive(false);
            this.nodeModelDead = node.Find("NodeDead");
            this.nodeModelDead.gameObject.SetActive(false);
        }
        //绑定view层
        public void bindViewNode(Transform viewNode)
        {
            // Every path is looked up once here; a missing child makes Find return null and the
            // following GetComponent call throw. Buff slots are added with Dictionary.Add, so
            // calling this twice on one instance throws on the duplicate key 0.
            nodeView = viewNode;
            labelName = nodeView.Find("LabelName").GetComponent<Text>();
            labelHp = nodeView.Find("LabelHp").GetComponent<Text>();
            spriteHp = nodeView.Find("SpriteHp").GetComponent<Image>();
            labelStep = nodeView.Find("LabelStep").GetComponent<Text>();
            spriteHead = nodeView.Find("Sprite").GetComponent<Image>();
            nodeCount = nodeView.Find("Count");
            spriteCount = nodeView.Find("Count/SpriteCount").GetComponent<Image>();
            this.nodeAuto = nodeView.Find("NodeAuto");
            var nodeBuff = nodeView.Find("Buff");
            for (int i = 0; i < nodeBuff.childCount; i++)
            {
                var itme = nodeBuff.GetChild(i);
                itme.gameObject.SetActive(false);
                this.buffIcons.Add(i, new BuffItem(itme));
            }
            this.nodeDead = nodeView.Find("NodeDead");
            this.nodeDead.gameObject.SetActive(false);

            // Starts with the countdown ring hidden and no countdown coroutine running.
            StopCount();
        }

        public void DestroyPlayerEntity()
        {
            // After this the Do* methods return early, though DoIdle and DoWalk still record the
            // state for the next SetPlayerEntity.
            if (this.nodeEntity != null)
            {
                GameObject.Destroy(this.nodeEntity.gameObject);
                this.nodeEntity = null;
            }
        }
        public void SetPlayerEntity(Transform nodeEntity)
        {
            if (this.nodeEntity != null)
            {
                // Unity defers Destroy until after the current frame's update, so the old entity
                // still exists for the rest of this frame.
                GameObject.Destroy(this.nodeEntity.gameObject);
            }
            // Cleared because it pointed into the old entity; leaving it set would make DoIdle or
            // DoWalk call SetActive on a destroyed skeleton.
            this.currentSpine = null;
            this.nodeEntity = nodeEntity;
            this.spineIdle = this.nodeEntity.Find("Idle").GetComponent<SkeletonAnimation>();
            this.spineWalk = this.nodeEntity.Find("Walk").GetComponent<SkeletonAnimation>();
            this.spineHurt = this.nodeEntity.Find("Hurt").GetComponent<SkeletonAnimation>();
            this.spineAttack = this.nodeEntity.Find("Attack").GetComponent<SkeletonAnimation>();
            // Initialize builds the AnimationState so the Complete handler can be attached; the
            // handler goes on this entity's hurt skeleton only.
            this.spineHurt.Initialize(false);
            this.spineHurt.AnimationState.Complete += OnHurtAnimationComplete;

            // All four start inactive so the following DoIdle or DoWalk, which sees currentSpine
            // null, activates exactly one.
            this.spineIdle.gameObject.SetActive(false);
            this.spineWalk.gameObject.SetActive(false);
            this.spineHurt.gameObject.SetActive(false);
            this.spineAttack.gameObject.SetActive(false);
            // Replays the stored state on the new model; Hurt is never stored, so only idle or
            // walk can be replayed here.
            if (this.playerStatu == PlayerStatu.Idle)
            {
                this.DoIdle();
            }
            else
            {
                this.DoWalk();
            }
        }

        public void SetDeadActive(bool active)
        {
            // Shows or hides the view's dead marker and the model's dead marker together; needs
            // bindViewNode first.
            this.nodeDead.gameObject.SetActive(active);
            this.nodeModelDead.gameObject.SetActive(active);
        }

        public void StartCount(long startTime, long endTime)
        {
            // Times are DateTime ticks as from DateTime.Now; endTime must differ from startTime,
            // since equal values throw DivideByZeroException in the long division below. Does
            // nothing while the player node's own activeSelf is false.
            if (!node.gameObject.activeSelf)
            {
                return;
            }
            // Restarting hides the ring and stops the running countdown before the new one begins.
            if (this.nodeCount.gameObject.activeSelf)
            {
                this.StopCount();
            }
            this.nodeCount.gameObject.SetActive(true);
            this.spriteCount.StopAllCoroutines();

            long now = DateTime.Now.Ticks;
            // Long division: with start 0, end 100 and now 40 this gives 0, and after the end 1 or
            // more. The value is short-lived, because StartCoroutine runs the routine's first step
            // at once, which overwrites fillAmount with the remaining fraction 0.6.
            var p = (now - startTime) / (endTime - startTime);
            this.spriteCount.fillAmount = p;
            this.spriteCount.StartCoroutine(this.DoCountRoutine(startTime, endTime));
        }

        private IEnumerator DoCountRoutine(long startTime, long endTime)
        {
            while (true)
            {
                long nowTime = DateTime.Now.Ticks;
                // 1000 * 10000 ticks is one second, and the long division already truncates:
                // 25,000,000 ticks left gives 2. Once the end has passed, the negative result is
                // clamped to 0.
                int leftTime = Mathf.FloorToInt((endTime - nowTime) / (1000 * 10000));
                leftTime = Mathf.Max(0, leftTime);
                // Remaining fraction, so the ring empties over time: start 0, end 100, now 25
                // gives 0.75; past the end it is clamped to 0.
                float spriteProgress = (float)(endTime - nowTime) / (endTime - startTime);
                spriteProgress = Mathf.Max(0, spriteProgress);
                this.spriteCount.fillAmount = spriteProgress;
                // The fill is written before this check, so the last pass sets 0 and the routine
                // ends; until then it runs once per frame.
                if (nowTime > endTime)
                {
                    yield break;
                }
                yield return null;
            }
        }


        public void StopCount()
        {

            this.nodeCount.gameObject.SetActive(false);
            // The countdown coroutine was started on the spriteCount Image, so stopping that
            // component's coroutines ends it.
            this.spriteCount.StopAllCoroutines();
        }

        public void AddBuffIcon(PlayerBuff buff, Vector2 worldPosition)
        {
            // Maps the buff kind to a fixed slot: MP 0, DEF 2, HpLimit 3, DamageBonusPresent 1
            // when Value is above 1 and 4 otherwise; any other kind shows nothing.
            BuffItem buffItem = null;
            if (buff.Buff.Enum == (int)ConsumeableType.MP)
            {
                buffItem = this.buffIcons[0];
            }
            else if (buff.Buff.Enum == (int)ConsumeableType.HpLimit)
            {
                buffItem = this.buffIcons[3];
            }
            else if (buff.Buff.Enum == (int)ConsumeableType.DamageBonusPresent)
            {
                if (buff.Buff.Value > 1)
                {
                    //降低
                    buffItem = this.buffIcons[1];
                }
                else
                {
                    //提升
                    buffItem = this.buffIcons[4];
                }
            }
            else if (buff.Buff.Enum == (int)ConsumeableType.DEF)
            {
                buffItem = this.buffIcons[2];
            }

            if (buffItem != null)
            {
                // An icon already shown moves to the end of the row: it is removed, the rest are
                // snapped left to close the gap, then it is re-added last.
                if (this.showBuffIcons.Contains(buffItem))
                {
                    this.showBuffIcons.Remove(buffItem);
                    this.updateBuffIconsPostion();
                    this.showBuffIcons.Add(buffItem);
                }
                else
                {
                    this.showBuffIcons.Add(buffItem);
                }

                buffItem.transform.gameObject.SetActive(true);
                buffItem.labelCount.text = buff.Buff.Round.ToString();
                // The round count is always written but only shown when above 1.
                buffItem.labelCount.gameObject.SetActive(buff.Buff.Round > 1);


                // Starts at worldPosition converted into the icon parent's local space, at zero
                // scale.
                buffItem.transform.localPosition = buffItem.transform.parent.InverseTransformPoint(worldPosition);
                buffItem.transform.localScale = Vector3.zero;

                int actIndex = this.showBuffIcons.Count - 1;
                // Slot x is half a width plus one width and 3 units of spacing per earlier icon:
                // width 40 and index 2 give 20 + 80 + 6 = 106.
                var end = new Vector2(buffItem.transform.rect.width * 0.5f + buffItem.transform.rect.width * actIndex + actIndex * 3f, 0);
                // Grows to scale 2 in 0.2 s, settles to 1 in 0.1 s, then moves to its slot in 0.5
                // s.
                Sequence mySequence = DOTween.Sequence();
                mySequence.Append(buffItem.transform.DOScale(2, 0.2f));
                mySequence.Append(buffItem.transform.DOScale(1, 0.1f));
                mySequence.Append(buffItem.transform.DOLocalMove(end, 0.5f));
            }
        }

        public void updateBuffIconsPostion()
        {
            // Snaps every shown icon to its slot with no tween, using the same x formula as
            // AddBuffIcon.
            for (int i = 0; i < this.showBuffIcons.Count; i++)
            {
                var itme = this.showBuffIcons[i];
                int index = i;
                var end = new Vector2(itme.transform.rect.width * 0.5f + itme.transform.rect.width * index + index * 3f, 0);
                itme.transform.localPosition = end;
            }
        }

        public void SetBuffIcons(List<PlayerBuff> buffs)
        {

            // Rebuilds the row from scratch: hides every shown icon, then places one icon per
            // recognised buff in list order without animation. Two buffs mapping to the same slot
            // add the same icon twice, so it ends with the later buff's rounds and the later
            // position.
            for (int i = 0; i < this.showBuffIcons.Count; i++)
            {
                this.showBuffIcons[i].transform.gameObject.SetActive(false);
            }
            this.showBuffIcons.Clear();

            for (int i = 0; i < buffs.Count; i++)
            {
                var buff = buffs[i];
                BuffItem buffItem = null;
                if (buff.Buff.Enum == (int)ConsumeableType.MP)
                {
                    buffItem = this.buffIcons[0];
                }
                else if (buff.Buff.Enum == (int)ConsumeableType.HpLimit)
                {
                    buffItem = this.buffIcons[3];
                }
                else if (buff.Buff.Enum == (int)ConsumeableType.DamageBonusPresent)
                {
                    if (buff.Buff.Value > 1)
                    {
                        //降低
                        buffItem = this.buffIcons[1];
                    }
                    else
                    {
                        //提升
                        buffItem = this.buffIcons[4];
                    }
                }
                else if (buff.Buff.Enum == (int)ConsumeableType.DEF)
                {
                    buffItem = this.buffIcons[2];
                }

                if (buffItem != null)
                {
                    this.showBuffIcons.Add(buffItem);
                    buffItem.transform.gameObject.SetActive(true);
                    buffItem.labelCount.text = buff.Buff.Round.ToString();
                    buffItem.labelCount.gameObject.SetActive(buff.Buff.Round > 1);

                    int actIndex = this.showBuffIcons.Count - 1;
                    var end = new Vector2(buffItem.transform.rect.width * 0.5f + buffItem.transform.rect.width * actIndex + actIndex * 3f, 0);
                    buffItem.transform.localPosition = end;
                }
            }
        }

        public void SetDirection(int direction1)
        {
            // Only stores the value; the facing is applied on the next DoIdle, DoWalk or DoHurt.
            this.direction = direction1;
        }

        public void DoIdle()
        {
            // Recorded before the entity check so the state survives while no entity is set.
            this.playerStatu = PlayerStatu.Idle;
            if (!this.nodeEntity)
            {
                return;
            }

            // Flips only the sign of the x scale and keeps its magnitude, so repeated calls don't
            // compound.
            if (this.direction == Direction.Left)
            {
                this.nodeEntity.localScale = new Vector2(-Mathf.Abs(this.nodeEntity.localScale.x), this.nodeEntity.localScale.y);
            }
            else
            {
                this.nodeEntity.localScale = new Vector2(Mathf.Abs(this.nodeEntity.localScale.x), this.nodeEntity.localScale.y);
            }

            SkeletonAnimation nextSpine = null;
            nextSpine = this.spineIdle;

            // Switching only on change means repeated calls leave the running idle animation
            // alone.
            if (this.currentSpine != nextSpine)
            {
                if (this.currentSpine)
                {
                    this.currentSpine.gameObject.SetActive(false);
                }

                this.currentSpine = nextSpine;
                this.currentSpine.gameObject.SetActive(true);
            }
        }
        public void DoWalk()
        {
            // Same steps as DoIdle, with the walk skeleton and the Walk state.
            this.playerStatu = PlayerStatu.Walk;
            if (!this.nodeEntity)
            {
                return;
            }
            if (this.direction == Direction.Left)
            {
                this.nodeEntity.localScale = new Vector2(-Mathf.Abs(this.nodeEntity.localScale.x), this.nodeEntity.localScale.y);
            }
            else
            {
                this.nodeEntity.localScale = new Vector2(Mathf.Abs(this.nodeEntity.localScale.x), this.nodeEntity.localScale.y);
            }
            SkeletonAnimation nextSpine = null;
            nextSpine = this.spineWalk;
            if (this.currentSpine != nextSpine)
            {
                if (this.currentSpine)
                {
                    this.currentSpine.gameObject.SetActive(false);
                }

                this.currentSpine = nextSpine;
                this.currentSpine.gameObject.SetActive(true);
            }
        }

        public void DoHurt()
        {
            // Unlike DoIdle and DoWalk, this leaves playerStatu as it was. Needs adventurePlayer
            // set, since its ModelID picks the sound.
            if (!this.nodeEntity)
            {
                return;
            }

            if (this.direction == Direction.Left)
            {
                this.nodeEntity.localScale = new Vector2(-Mathf.Abs(this.nodeEntity.localScale.x), this.nodeEntity.localScale.y);
            }
            else
            {
                this.nodeEntity.localScale = new Vector2(Mathf.Abs(this.nodeEntity.localScale.x), this.nodeEntity.localScale.y);
            }

            SkeletonAnimation nextSpine = null;
            nextSpine = this.spineHurt;
            if (this.currentSpine != nextSpine)
            {
                if (this.currentSpine)
                {
                    this.currentSpine.gameObject.SetActive(false);
                }

                this.currentSpine = nextSpine;
                this.currentSpine.gameObject.SetActive(true);
            }

            this.currentSpine.Initialize(false);
            // Restarts the hurt animation on track 0 as a loop, so each loop raises a Complete
            // event for the callback below to count.
            this.currentSpine.AnimationState.SetAnimation(0, this.currentSpine.AnimationName, true);
            int allCount = 2;
            int count = 0;
            // ModelID above 4 picks the girl sound, 4 or below the boy sound; the callback repeats
            // the same choice.
            if(adventurePlayer.ModelID > 4)
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/girl_hit");
            }
            else
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/boy_hit");
            }

            // Trace: the sound plays now; the first Complete makes count 1 and plays it again; the
            // second makes count 2 and calls DoIdle, which deactivates the hurt skeleton. That is
            // two loops and two sounds per hit.
            _hurtCompleteCallback = () =>
            {
                count++;
                if(count == allCount)
                {
                    DoIdle();
                }
                else
                {
                    if (adventurePlayer.ModelID > 4)
                    {
                        MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/girl_hit");
                    }
                    else
                    {
                        MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/boy_hit");
                    }
                }
            };
        }

        public void OnHurtAnimationComplete(TrackEntry trackEntry)
        {
            // Attached to the hurt skeleton in SetPlayerEntity; does nothing until DoHurt has set
            // a callback.
            if (_hurtCompleteCallback != null)
            {
                _hurtCompleteCallback();
            }
        }

        public void UpdateHp()
        {
            // Shows HP/HPLimit and fills the bar with their ratio: 30 of 120 gives 0.25.
            this.labelHp.text = string.Format("{0}/{1}", this.adventurePlayer.HP, this.adventurePlayer.HPLimit);
            var p = ((float)this.adventurePlayer.HP) / (float)this.adventurePlayer.HPLimit;
            this.spriteHp.fillAmount = p;
        }

        public void ShowHpChange(int change, bool isAdd)
        {

            // A positive change shows green +n and a negative one red n. Zero shows green +0 when
            // isAdd and red miss otherwise. Coroutines on the label and tweens targeting its
            // transform are stopped first, so a new change starts over.
            this.labelHpChange.StopAllCoroutines();
            DOTween.Kill(this.labelHpChange.transform);
            if (change > 0)
            {
                this.labelHpChange.color = Color.green;
                this.labelHpChange.text = string.Format("+{0}", change);
            }
            else if (change < 0)
            {
                this.labelHpChange.color = Color.red;
                this.labelHpChange.text = string.Format("{0}", change);
            }
            else
            {
                if (isAdd)
                {
                    this.labelHpChange.color = Color.green;
                    this.labelHpChange.text = string.Format("+{0}", change);
                }
                else
                {
                    this.labelHpChange.color = Color.red;
                    this.labelHpChange.text = string.Format("{0}", "miss");
                }
            }
            this.labelHpChange.gameObject.SetActive(true);
            var color = this.labelHpChange.color;
            color.a = 1;
            this.labelHpChange.color = color;
            // Moved to the last sibling so it draws above its siblings.
            this.labelHpChange.transform.SetSiblingIndex(this.labelHpChange.transform.parent.childCount - 1);
            this.labelHpChange.transform.localScale = new Vector3(0.01f, 0.01f);
            this.labelHpChange.transform.localPosition = new Vector3(0.0f, 1.0f);
            // Pops from 0.01 to 0.03 and back in 0.8 s, rises to y 2 and then 2.5 over 1 s, then
            // hides: 1.8 s in all.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(this.labelHpChange.transform.DOScale(0.03f, 0.4f));
            mySequence.Append(this.labelHpChange.transform.DOScale(0.01f, 0.4f));
            mySequence.Append(this.labelHpChange.transform.DOLocalMove(new Vector2(0, 2f), 0.5f));
            mySequence.Append(this.labelHpChange.transform.DOLocalMove(new Vector2(0, 2.5f), 0.5f));
            mySequence.AppendCallback(delegate()
            {
                this.labelHpChange.gameObject.SetActive(false);
            });


        }

        public void StopHpChange()
        {
            // Kills the label's transform tweens without hiding it, so a stopped label can stay on
            // screen.
            DOTween.Kill(this.labelHpChange.transform);
        }

        public void Reset()
        {
            // Drops buffEffects references without releasing them, hides both dead markers and
            // stops the countdown; needs bindViewNode first.
            this.buffEffects.Clear();
            this.SetDeadActive(false);
            this.StopCount();
        }
    }
}
