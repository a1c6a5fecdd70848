/*
 * Shows a popup about one map position, either as an effect with a text description or as a card
 * with name, attack time, defeat percent and drop icons. OnBind looks up the widgets once, turns
 * the whole popup into a button that hides it, and builds a row of four drop icons. Each Show
 * method activates the popup, chooses which of the two panels is visible, hands any previously
 * held monster or effect back to the module's managers, then parents the new visual under
 * EffectRoot with the given offset and scale. Hide releases whatever visual is held before the
 * base hide.
 */
using System.Collections.Generic;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandSingleGame
{
    public class PositionInfoView : BaseView
    {
        /// <summary>
        /// Parent for the borrowed map visual, kept apart from the two text panels.
        /// </summary>
        private Transform _nodePosInfoEffectRoot;

        private Transform _nodeMonster;
        private Transform _nodeEffect;


        /// <summary>
        /// At most one visual is held at a time: every Show method releases both fields before
        /// taking a new one, and Hide releases both.
        /// </summary>
        private SingleMapEffect _mapEffect;
        private MapMonster _monster;



        private Text _labelPositionInfo;
        private Text _labelName;
        private Text _labelAttackTime;
        private Text _labelDefeatPercent;

        /// <summary>
        /// Filled by OnBind with the template image from the prefab followed by three clones.
        /// </summary>
        private List<Image> _spriteDrops = new List<Image>();

        public PositionInfoView()
        {
        }

        protected override void OnBind()
        {
            _nodeEffect = transform.Find("PositionInfo/Effect");
            _nodeMonster = transform.Find("PositionInfo/Monster");
            _nodePosInfoEffectRoot = transform.Find("EffectRoot");

            // The popup root carries a Button, so a click anywhere on it hides the popup and
            // releases its visual.
            var btn = transform.GetComponent<Button>();
            btn.onClick.AddListener(()=> {
                Hide();
            });

            _labelPositionInfo = transform.Find("PositionInfo/Effect/LabelInfo").GetComponent<Text>();

            _labelName = transform.Find("PositionInfo/Monster/LabelName").GetComponent<Text>();
            _labelDefeatPercent = transform.Find("PositionInfo/Monster/LabelDefeatPercent").GetComponent<Text>();
            _labelAttackTime = transform.Find("PositionInfo/Monster/LabelAttackTime").GetComponent<Text>();

            var spriteDrop = transform.Find("PositionInfo/Monster/Sprite").GetComponent<Image>();

            _spriteDrops.Add(spriteDrop);
            // i = 0 reuses the template; i = 1 to 3 clone it under the same parent and shift it
            // right by 60 per step, placing the icons at template x + 0, 60, 120 and 180.
            for (int i = 0; i< 4; i++) { 
                Image drop = null;
                if (i>0) {
                    var dropNew = GameObject.Instantiate(spriteDrop.transform);
                    dropNew.SetParent(spriteDrop.transform.parent);
                    var posOld = spriteDrop.transform.localPosition;
                    posOld.x += i * 60;
                    dropNew.localPosition = posOld;
                    drop = dropNew.GetComponent<Image>();
                    _spriteDrops.Add(drop);
                }
                else {
                    drop = _spriteDrops[i];
                }

                // The first icon is loaded with arguments 4 and 1; the others with 10 and i + 3,
                // which gives 4, 5 and 6. Each is scaled to 0.7 times the scale IconUtil returns
                // for its first argument.
                if(i==0) {
                    var iconPath = IconUtil.GetItemIconPath(4, 1);
                    var scaleIcon = IconUtil.GetItemIconScale(4);
                    drop.transform.localScale = scaleIcon * 0.7f * Vector3.one;

                    var sprite = Framework.Core.Manager<Framework.Core.ResManager>.Instance.Load<Sprite>(iconPath);
                    drop.sprite = sprite;
                }
                else {
                    var iconPath = IconUtil.GetItemIconPath(10, i+3);
                    var scaleIcon = IconUtil.GetItemIconScale(10);
                    drop.transform.localScale = scaleIcon * 0.7f * Vector3.one;

                    var sprite = Framework.Core.Manager<Framework.Core.ResManager>.Instance.Load<Sprite>(iconPath);
                    drop.sprite = sprite;
                }
                // Resizes the rect to the loaded sprite's pixel size; the localScale set above
                // still applies on top.
                drop.SetNativeSize();
            }
        }

        /// <summary>
        /// Shows the effect panel with the info text. A null mapEffect still releases the previous
        /// visual and leaves EffectRoot empty.
        /// </summary>
        public void ShowEffect(string info, SingleMapEffect mapEffect, IslandSingleGameModule module, Vector2 offset, float scale)
        {
            this.transform.gameObject.SetActive(true);

            _nodeMonster.gameObject.SetActive(false);
            _nodeEffect.gameObject.SetActive(true);
            // Held visuals go back through the module's managers before a new one is adopted, so
            // reopening the popup on another cell does not keep the old visual.
            if (_monster != null)
            {
                module.monsterManger.Release(_monster);
                _monster = null;
            }

            if (_mapEffect != null)
            {
                module.effManager.Release(_mapEffect);
                _mapEffect = null;
            }

            if (mapEffect != null)
            {
                _mapEffect = mapEffect;
                _mapEffect.transform.gameObject.SetActive(true);
                _mapEffect.transform.SetParent(_nodePosInfoEffectRoot);
                // scale is multiplied by 100 for the local scale, e.g. 0.5 gives 50; offset
                // becomes the local position under EffectRoot.
                _mapEffect.transform.localScale = scale * Vector3.one * 100;
                _mapEffect.transform.localPosition = offset;
                _mapEffect.SetSortingLayerOverUI();
            }


            _labelPositionInfo.text = info;
        }

        /// <summary>
        /// Uses the card panel's texts with an effect visual; defeatPercent gets a percent sign,
        /// e.g. 35 becomes "35%".
        /// </summary>
        public void ShowEffectAsMonster(MapMonsterInfo effectInfo, SingleMapEffect mapEffect, IslandSingleGameModule module, Vector2 offset, float scale) {
            this.transform.gameObject.SetActive(true);

            _nodeMonster.gameObject.SetActive(true);
            _nodeEffect.gameObject.SetActive(false);
            if (_monster != null)
            {
                module.monsterManger.Release(_monster);
                _monster = null;
            }
            if (_mapEffect != null)
            {
                module.effManager.Release(_mapEffect);
                _mapEffect = null;
            }
            if (mapEffect != null)
            {
                _mapEffect = mapEffect;
                _mapEffect.transform.gameObject.SetActive(true);
                _mapEffect.transform.SetParent(_nodePosInfoEffectRoot);
                _mapEffect.transform.localScale = scale * Vector3.one * 100;
                _mapEffect.transform.localPosition = offset;
                _mapEffect.SetSortingLayerOverUI();
            }

            _labelName.text = effectInfo.monsterName;
            _labelAttackTime.text = effectInfo.attackTime;
            _labelDefeatPercent.text = $"{effectInfo.defeatPercent}%";
        }

        /// <summary>
        /// Same swap as the other Show methods, but the new visual is a MapMonster: DoIdle is
        /// called on it before it is parented, and the texts come from monsterInfo.
        /// </summary>
        public void ShowMonster(MapMonsterInfo monsterInfo, MapMonster monster, IslandSingleGameModule module, Vector2 offset, float scale) {
            this.transform.gameObject.SetActive(true);

            _nodeMonster.transform.gameObject.SetActive(true);
            _nodeEffect.transform.gameObject.SetActive(false);

            if (_monster != null)
            {
                module.monsterManger.Release(_monster);
                _monster = null;
            }
            if (_mapEffect != null)
            {
                module.effManager.Release(_mapEffect);
                _mapEffect = null;
            }
            if (monster != null)
            {
                _monster = monster;
                _monster.DoIdle();
                _monster.node.gameObject.SetActive(true);
                _monster.node.SetParent(_nodePosInfoEffectRoot);
                _monster.node.localScale = scale * Vector3.one * 100;
                _monster.node.localPosition = offset;
                _monster.SetSortingLayerOverUI();
            }

            _labelName.text = monsterInfo.monsterName;
            _labelAttackTime.text = monsterInfo.attackTime;
            _labelDefeatPercent.text = $"{monsterInfo.defeatPercent}%";
        }


        /// <summary>
        /// Hide takes no module, so held visuals are released through their own Release methods
        /// before the base hide runs.
        /// </summary>
        public override void Hide()
        {
            if (_monster != null)
            {
                _monster.Release();
                _monster = null;
            }

            if (_mapEffect != null)
            {
                _mapEffect.Release();
                _mapEffect = null;
            }
            base.Hide();
        }
    }
}
