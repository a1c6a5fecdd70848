/*
 * Drives one farmland tile's UI through three exclusive states: locked, unlocked but unworked, and
 * worked. In the worked state it shows the crop sprite for the current growth state, pulses a ripe
 * (God state) crop with a looping scale tween, and bobs a drop marker over an empty plot. For a
 * growing crop it starts a coroutine on the crop image that polls FarmTool.GetState every frame
 * and swaps sprites until the crop reaches God state. viewPresenter must be set before a God-state
 * crop is shown, because both paths call CheckIsShowGains on it. SetHandRoot moves the hint
 * buttons under a separate root, which is why every state method toggles them one by one.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmData;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.FarmModule
{
    public class FarmlandItem
    {
        /// <summary>
        /// 默认农作物大小
        /// </summary>
        private static float cropScale = 0.78f;

        public UnityEngine.Transform transform;
        public Transform nodeNormal;
        public Transform nodeUnlock;
        public Transform nodeLock;

        public Image spriteCrop;
        public Transform nodeDrop;

        public Button btnGains;
        public Button btnGainsAll;
        public Transform nodeDirt;
        public Button btnSteal;
        public Button btnUnlock;
        //点击土地的btn
        public Button btn;
        //点击作物的btn
        public Button btnCrop;

        public PointerDownUpAdapter pointerDownUpAdapter;
        /// <summary>
        /// hand挂载在这个节点上
        /// </summary>
        private Transform _handRoot;

        public IFarmViewPresenter viewPresenter;

        //农作物生长动画
        private Sequence _cropSequence;
        //种子掉落动画
        private Sequence _dropSequence;
        //当前显示的是否为他人农场
        private bool _isOther;

        public FarmlandItem(Transform transform)
        {
            this.transform = transform;
            nodeNormal = transform.Find("Normal");
            nodeUnlock = transform.Find("Unlock");
            nodeLock = transform.Find("Lock");
            spriteCrop = transform.Find("Normal/Crop").GetComponent<Image>();
            nodeDirt = transform.Find("Normal/Dirt");
            btnSteal = transform.Find("Normal/Steal").GetComponent<Button>();
            btnGains = transform.Find("Normal/Gains").GetComponent<Button>();
            btnGainsAll = transform.Find("Normal/GainsAll").GetComponent<Button>();
            nodeDrop = transform.Find("Normal/Drop");
            btn = transform.Find("Button").GetComponent<Button>();
            btnCrop = transform.Find("Normal/BtnCrop").GetComponent<Button>();
            btnUnlock = transform.Find("Unlock/BtnUnlock").GetComponent<Button>();
            // Adds a pointer adapter to the land button. Each new FarmlandItem built on the same
            // transform adds another one.
            pointerDownUpAdapter = this.btn.gameObject.AddComponent<PointerDownUpAdapter>();
        }

        public void SetHandRoot(UnityEngine.Transform handRoot)
        {
            // Must be called before SetToHandRoot, which dereferences _handRoot.
            _handRoot = handRoot;


            SetToHandRoot(btnGains.transform);
            SetToHandRoot(btnGainsAll.transform);
            SetToHandRoot(btnSteal.transform);
        }

        public void SetToHandRoot(UnityEngine.Transform nodeHand)
        {
            // Reads the node's world origin before reparenting, then turns it into handRoot-local
            // space, so the button stays where it was on screen.
            Vector3 pos = nodeHand.TransformPoint(Vector3.zero);
            Vector3 pos2 = _handRoot.InverseTransformPoint(pos);
            nodeHand.SetParent(_handRoot);
            nodeHand.localPosition = pos2;

        }


        //未解锁
        public void UpdateFarmlandLock()
        {
            nodeLock.gameObject.SetActive(true);
            nodeUnlock.gameObject.SetActive(false);
            nodeNormal.gameObject.SetActive(false);
            // These buttons may no longer be children of Lock, Unlock or Normal after SetHandRoot,
            // so hiding those nodes would not hide them.
            btnCrop.transform.gameObject.SetActive(false);
            btnSteal.transform.gameObject.SetActive(false);
            btnGains.transform.gameObject.SetActive(false);
            btnGainsAll.transform.gameObject.SetActive(false);
        }

        //已解锁但未开垦
        public void UpdateFarmlandUnlock()
        {
            nodeLock.gameObject.SetActive(false);
            nodeUnlock.gameObject.SetActive(true);
            // Deactivating Normal also deactivates the crop image, which stops any UpdateState
            // coroutine running on it.
            nodeNormal.gameObject.SetActive(false);
            btnGains.transform.gameObject.SetActive(false);
            btnGainsAll.transform.gameObject.SetActive(false);
            btnCrop.transform.gameObject.SetActive(false);
            btnSteal.transform.gameObject.SetActive(false);
        }

        //已解锁并已开垦
        public void UpdateFarmlandNorml(FarmLand farmLand, bool isOther = false)
        {
            // Kept for UpdateState, which checks it on later frames.
            _isOther = isOther;
            nodeLock.gameObject.SetActive(false);
            nodeUnlock.gameObject.SetActive(false);
            nodeNormal.gameObject.SetActive(true);
            btnCrop.transform.gameObject.SetActive(false);
            nodeDirt.gameObject.SetActive(false);
            btnSteal.transform.gameObject.SetActive(false);
            btnGains.transform.gameObject.SetActive(false);
            btnGainsAll.transform.gameObject.SetActive(false);
            nodeDrop.gameObject.SetActive(false);

            //农作物如果存在，就杀掉并重置缩放
            if (_cropSequence != null)
            {
                _cropSequence.Kill(true);
                _cropSequence = null;
            }
            // Stops an earlier UpdateState coroutine on this image, so at most one poll runs per
            // tile.
            spriteCrop.StopAllCoroutines();
            this.spriteCrop.transform.localScale = Vector3.one * cropScale;

            // A CropNo of zero or less takes the empty-plot branch with the bobbing drop marker.
            if (farmLand.CropNo > 0)
            {
                spriteCrop.gameObject.SetActive(true);
                int state = FarmTool.GetState(farmLand);
                if (state == (int)CropState.God)
                {
                    //神级状态，让农作物做生长动画
                    _cropSequence = DOTween.Sequence();
                    _cropSequence.Append(this.spriteCrop.transform.DOScale(1.02f * cropScale, 1f));
                    _cropSequence.Append(this.spriteCrop.transform.DOScale(1f * cropScale, 1f));
                    _cropSequence.SetLoops(-1);
                    if (!viewPresenter.CheckIsShowGains() && !isOther)
                    {
                        ShowGainsHand();
                    }
                    btnCrop.transform.gameObject.SetActive(true);
                    // The steal button needs another player's farm, Stole false, and at least two
                    // left. For example, Gains 5 with Stolen 3 leaves 2 and shows it, while Stolen
                    // 4 leaves 1 and hides it.
                    if (isOther && !farmLand.Stole && (farmLand.Gains - farmLand.Stolen) >= 2)
                    {
                        btnSteal.transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        btnSteal.transform.gameObject.SetActive(false);
                    }
                }
                // The sprite id is CropNo * 1000 + state + 1. For example, crop 3 in state 2 loads
                // "Textures/Crops/3003".
                string filePath = string.Format("Textures/Crops/{0}", farmLand.CropNo * 1000 + state + 1);
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(filePath);
                this.spriteCrop.sprite = sprite;
                if (state != (int)CropState.God)
                {
                    // Only crops that are not yet ripe need polling. The coroutine runs on the
                    // crop Image component, so it lives and dies with that GameObject.
                    this.spriteCrop.StartCoroutine(UpdateState(farmLand, state));
                }
            }
            else
            {
                ShowPlantSign();
                spriteCrop.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs once per frame until it is stopped. On reaching the God state it stops its own
        /// coroutine, starts the ripe pulse and shows the gains hint on the player's own farm, or
        /// the steal button on another player's farm.
        /// </summary>
        IEnumerator UpdateState(FarmLand farmLand, int state)
        {
            if (_cropSequence != null)
            {
                _cropSequence.Kill(true);
                _cropSequence = null;
            }

            while (true)
            {
                int nowState = FarmTool.GetState(farmLand);
                if (nowState == (int)CropState.God)
                {
                    // Stopping all coroutines from inside this one lets the rest of the current
                    // iteration finish, including the sprite swap below, but it is not resumed
                    // after the yield.
                    spriteCrop.StopAllCoroutines();
                    if (_cropSequence != null)
                    {
                        _cropSequence.Kill(true);
                        _cropSequence = null;
                    }
                    // Resets the scale before building a new pulse, so the loop always starts from
                    // the base size.
                    this.spriteCrop.transform.localScale = Vector3.one * cropScale;
                    _cropSequence = DOTween.Sequence();
                    _cropSequence.Append(this.spriteCrop.transform.DOScale(1.02f * cropScale, 1f));
                    _cropSequence.Append(this.spriteCrop.transform.DOScale(1f * cropScale, 1f));
                    _cropSequence.SetLoops(-1);
                    if (!viewPresenter.CheckIsShowGains() && !_isOther)
                    {
                        ShowGainsHand();
                    }
                    btnCrop.transform.gameObject.SetActive(true);
                    if (_isOther && !farmLand.Stole && (farmLand.Gains - farmLand.Stolen) >= 2)
                    {
                        btnSteal.transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        btnSteal.transform.gameObject.SetActive(false);
                    }
                }
                // Loads a new sprite only when the state changes, not on every frame.
                if (state != nowState)
                {
                    state = nowState;
                    string filePath = string.Format("Textures/Crops/{0}", farmLand.CropNo * 1000 + state + 1);
                    Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(filePath);
                    this.spriteCrop.sprite = sprite;
                }
                // Waits one frame before polling again.
                yield return null;
            }
        }

        public void ShowGainsHand()
        {
            btnGains.transform.gameObject.SetActive(true);
            btnGainsAll.transform.gameObject.SetActive(true);
        }

        public void ShowPlantSign()
        {
            nodeDrop.gameObject.SetActive(true);

            // The marker starts at y 30, rises to y 40 in 0.3 s, falls back in 0.3 s, and repeats
            // forever.
            Vector3 a = new Vector3(0f, 40f);
            Vector3 b = new Vector3(0f, 30f);
            this.nodeDrop.localPosition = b;
            // Kill(true) completes the old bob before discarding it, so repeated calls never stack
            // two loops on the same node.
            if (_dropSequence != null)
            {
                _dropSequence.Kill(true);
                _dropSequence = null;
            }
            _dropSequence = DG.Tweening.DOTween.Sequence();
            _dropSequence.Append(this.nodeDrop.DOLocalMove(a, 0.3f, false));
            _dropSequence.Append(this.nodeDrop.DOLocalMove(b, 0.3f, false));
            _dropSequence.SetLoops(-1);
        }

        public void HidePlantSign()
        {
            nodeDrop.gameObject.SetActive(false);
            if (_dropSequence != null)
            {
                _dropSequence.Kill(true);
                _dropSequence = null;
            }
        }

        public void ShowPreviewPlant(int cropNo)
        {
            spriteCrop.gameObject.SetActive(true);
            // Always shows the first growth-state sprite, cropNo * 1000 + 1. For example, crop 7
            // loads 7001. It leaves any coroutine and tween on the tile untouched.
            string filePath = string.Format("Textures/Crops/{0}", cropNo * 1000 + 1);
            Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(filePath);
            this.spriteCrop.sprite = sprite;
        }

        public void HidePreviewPlant()
        {
            this.spriteCrop.gameObject.SetActive(false);
            this.spriteCrop.sprite = null;
        }
    }
}
