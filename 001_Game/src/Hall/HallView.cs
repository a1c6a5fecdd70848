/*
 * Builds the hall map screen. The constructor looks up fixed child paths, forwards each button
 * click to a public Action, places the boat, and creates a wandering Animal for every child of
 * AnimalRoot. The boat trip runs on time, not on frames: DoBoatAction stamps a start time into a
 * BoatData kept in CacheManager. The per-frame Update, hooked up through UpdateAdapter, then works
 * out the boat's position, animation and visible nodes from the elapsed ticks until 180 seconds
 * pass. Because BoatData lives in the cache, a view rebuilt mid-trip picks up at the right stage.
 */
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Hall
{
    public class HallView : UIView
    {
        /// <summary>
        /// Each listener raises its action with a null-conditional call, so a click on a button
        /// whose action is unassigned does nothing; owners assign these after construction.
        /// </summary>
        public Action OnColosseumClick;
        public Action OnMissionClick;
        public Action OnSignClick;
        public Action OnFarmClick;
        public Action OnPastureClick;
        public Action OnGoodsClick;
        public Action OnIslandClick;
        public Action OnShopManClick;
        public Action OnEmailClick;
        public Action OnIntrodutionClick;
        public Action OnPlayerMissionClick;
        public Action OnAuctionClick;

        private Button _btnFarm;
        private Button _btnPlayerMission;
        private Transform _nodeContent;

        private Button _btnMissson;
        private Button _btnShopMan;
        private Transform _nodePlayerMissionMessage;

        private Transform _nodeNewEmail;
        private Transform _nodeNewRanch;
        private Transform _nodeNewFarm;


        private Transform _nodeBoat;
        /// <summary>
        /// Boat anchors: _posBoat is the resting point (BoatPos0), _posBoatOut the point the boat
        /// sails out to (BoatPos1), and _posBoatIn the point it reappears at before gliding home
        /// (BoatPos2).
        /// </summary>
        private Transform _posBoat;
        private Transform _posBoatIn;
        private Transform _posBoatOut;
        private Transform _nodeBoatGoods;
        private Transform _nodeBoatReward;

        private SkeletonGraphic _spineBoat;

        /// <summary>
        /// Shared through CacheManager, so trip progress outlives this view instance.
        /// </summary>
        private BoatData _boatData;

        /// <summary>
        /// Kept per instance only; it guards the one-time setup at the start of the outbound and
        /// inbound legs so that setup does not repeat every frame.
        /// </summary>
        private BoatState _boatState;

        private UpdateAdapter _updateAdapter;

        public HallView(RectTransform transform) : base(transform)
        {
            //add listener
            //Content
            _nodeContent = this.transform.Find("Map/Content");

            //Email
            Button btnEmail = this.transform.Find("Map/Content/BtnEmail").GetComponent<Button>();
            btnEmail.onClick.AddListener(() => OnEmailClick?.Invoke());

            //Introdution
            Button btnIntrodution = this.transform.Find("Map/Content/BtnIntrodution").GetComponent<Button>();
            btnIntrodution.onClick.AddListener(() => OnIntrodutionClick?.Invoke());

            //Colosseum
            Button btnColosseum = this.transform.Find("Map/Content/BtnColosseum").GetComponent<Button>();
            btnColosseum.onClick.AddListener(() => OnColosseumClick?.Invoke());

            //Mission
            _btnMissson = this.transform.Find("Map/Content/Boat/BtnMission").GetComponent<Button>();
            _btnMissson.onClick.AddListener(() => OnMissionClick?.Invoke());

            //PlayerMission
            _btnPlayerMission = this.transform.Find("BtnPlayerMission").GetComponent<Button>();
            _btnPlayerMission.onClick.AddListener(() => OnPlayerMissionClick?.Invoke());

            _nodePlayerMissionMessage = _btnPlayerMission.transform.Find("Message");

            //ShopMan
            _btnShopMan = this.transform.Find("Map/Content/Boat/BtnShopMan").GetComponent<Button>();
            _btnShopMan.onClick.AddListener(() => OnShopManClick?.Invoke());

            //Sign
            Button btnSign = this.transform.Find("Map/Content/BtnSign").GetComponent<Button>();
            btnSign.onClick.AddListener(() => OnSignClick?.Invoke());

            //Farm
            _btnFarm = this.transform.Find("Map/Content/BtnFarm").GetComponent<Button>();
            _btnFarm.onClick.AddListener(() => OnFarmClick?.Invoke());

            //Pasture
            Button btnPasture = this.transform.Find("Map/Content/BtnPasture").GetComponent<Button>();
            btnPasture.onClick.AddListener(() => OnPastureClick?.Invoke());

            //Goods
            Button btnGoods = this.transform.Find("Map/Content/BtnGoods").GetComponent<Button>();
            btnGoods.onClick.AddListener(() => OnGoodsClick?.Invoke());
            Button btnAuction = this.transform.Find("Map/Content/BtnAuction").GetComponent<Button>();
            btnAuction.onClick.AddListener(() => OnAuctionClick?.Invoke());

            //Island
            Button btnIsland = this.transform.Find("Map/Content/BtnIsland").GetComponent<Button>();
            btnIsland.onClick.AddListener(() => OnIslandClick?.Invoke());

            //message
            _nodeNewEmail = this.transform.Find("Map/Content/MessageEmail");

            _nodeNewFarm = this.transform.Find("Map/Content/MessageFarm");

            _nodeNewRanch = this.transform.Find("Map/Content/MessageRanch");

            //Boat
            _nodeBoatGoods = transform.Find("Map/Content/Boat/Goods");

            _nodeBoatReward = this.transform.Find("Map/Content/Boat/Reward");

            _nodeBoat = transform.Find("Map/Content/Boat");

            _posBoat = transform.Find("Map/Content/BoatPos0");

            _posBoatIn = transform.Find("Map/Content/BoatPos2");

            _posBoatOut = transform.Find("Map/Content/BoatPos1");

            _spineBoat = _nodeBoat.Find("SpineBoat").GetComponent<SkeletonGraphic>();

            _spineBoat.Initialize(false);

            //boat data
            _boatData = CacheManager.GetData<BoatData>();
            // On the first hall visit the BoatData is created and cached, so later views and
            // DoBoatAction all work on this one object.
            if (_boatData == null)
            {
                _boatData = new BoatData();
                CacheManager.SetData<BoatData>(_boatData);
            }


            // The adapter forwards Unity's per-frame update to Update, which drives the boat
            // timeline.
            _updateAdapter = this.transform.gameObject.AddComponent<UpdateAdapter>();
            _updateAdapter.update = Update;

            // While a trip is running the boat is not snapped home here; the next Update places it
            // from the elapsed time instead.
            if (!_boatData.isAction)
            {
                SetBoatIdle();
            }

            //Animal
            Transform nodeAnimalRoot = this.transform.Find("Map/Content/AnimalRoot");

            // The Animal objects are not stored; each stays reachable through the delegate it
            // assigns to the adapter on its own node.
            for (int i = 0; i < nodeAnimalRoot.childCount; i++)
            {
                Animal animal = new Animal();
                animal.BindNode(nodeAnimalRoot.GetChild(i));
            }

        }

        /// <summary>
        /// Exposes the farm button's transform so callers can move it in the hierarchy;
        /// RevertFarmNode puts it back under Content.
        /// </summary>
        public Transform GetFarmNode()
        {
            return _btnFarm.transform;
        }

        public void RevertFarmNode()
        {
            // SetParent keeps world position by default, so the button returns under Content
            // without jumping on screen.
            _btnFarm.transform.SetParent(_nodeContent);
        }

        public void SetNewMailActive(bool active)
        {
            _nodeNewEmail.gameObject.SetActive(active);
        }

        public void SetNewFarmActive(bool active)
        {
            _nodeNewFarm.gameObject.SetActive(active);
        }

        public void SetNewRanchActive(bool active)
        {
            _nodeNewRanch.gameObject.SetActive(active);
        }

        public void SetBtnPlayerMissionActive(bool active)
        {
            _btnPlayerMission.gameObject.SetActive(active);
        }

        public void SetPlayerMissionMessageActive(bool active)
        {
            _nodePlayerMissionMessage.gameObject.SetActive(active);
        }

        public void SetShopManActive(bool active)
        {
            _btnShopMan.gameObject.SetActive(active);
        }

        public bool GetShopManActive()
        {
            // activeSelf reflects this button's own flag even when a parent is hidden.
            return _btnShopMan.gameObject.activeSelf;
        }

        /// <summary>
        /// Also used by the constructor when no trip is running; it resets the skeleton to its
        /// setup pose before looping "ting" on track 0 so no earlier animation leaks through.
        /// </summary>
        public void SetBoatIdle()
        {
            _nodeBoat.localPosition = _posBoat.localPosition;

            _spineBoat.Skeleton.SetToSetupPose();
            _spineBoat.AnimationState.ClearTracks();
            _spineBoat.AnimationState.SetAnimation(0, "ting", true);
        }

        /// <summary>
        /// Runs every frame but does nothing unless a trip is in progress, so StopBoatAction or
        /// trip completion halts all boat changes.
        /// </summary>
        private void Update()
        {
            if (_boatData.isAction)
            {
                UpdateBoat();
            }
        }

        /// <summary>
        /// Elapsed DateTime ticks (10,000,000 per second) pick the stage, checked from the latest
        /// threshold down. From 0 to 30 s the boat goes out from rest to the out point, from 30 to
        /// 150 s it waits there, and from 150 to 180 s it glides from the in point back to rest.
        /// Past 180 s the trip ends. Stages come from wall-clock time, so dropped frames or a
        /// rebuilt view land on the right stage.
        /// </summary>
        private void UpdateBoat()
        {
            long currentTime = DateTime.Now.Ticks;
            long deltaTime = currentTime - _boatData.startTime;

            // Completion runs once: clearing isAction stops Update from calling this again, so the
            // callback fires a single time.
            if (deltaTime > 180 * 10000000L)
            {
                //over
                _boatData.isAction = false;

                _boatState = BoatState.Idle;

                _spineBoat.Skeleton.SetToSetupPose();
                _spineBoat.AnimationState.ClearTracks();
                _spineBoat.AnimationState.SetAnimation(0, "ting", true);

                // The shopman button reappears at the end only if DoBoatAction asked for one.
                if (_boatData.hasShopMan)
                {
                    _btnShopMan.gameObject.SetActive(true);
                }
                else
                {
                    _btnShopMan.gameObject.SetActive(false);
                }

                _nodeBoatGoods.gameObject.SetActive(false);

                if (_boatData.callback != null)
                {
                    _boatData.callback();
                }

                _nodeBoat.localPosition = _posBoat.localPosition;

                SetMissionReward(true);
            }
            else if (deltaTime > 150 * 10000000L)
            {
                // The inbound setup runs on the first frame of this stage only, while the lerp
                // below runs every frame; at this moment the boat jumps from the out point to the
                // in point.
                if (_boatState != BoatState.ActionIn)
                {
                    _boatState = BoatState.ActionIn;
                    _spineBoat.AnimationState.ClearTracks();
                    _spineBoat.AnimationState.SetAnimation(0, "zou", true);
                    _nodeBoat.localPosition = _posBoatIn.localPosition;

                    if (_boatData.hasShopMan)
                    {
                        _btnShopMan.gameObject.SetActive(true);
                    }
                    else
                    {
                        _btnShopMan.gameObject.SetActive(false);
                    }
                    _nodeBoatGoods.gameObject.SetActive(false);

                    SetMissionReward(true);
                }

                // Example: 165 s elapsed gives (165-150)/30 = 0.5, halfway from the in point to
                // rest; Vector3.Lerp clamps t to 0–1, so the boat never overshoots.
                float percentage = (deltaTime - 150 * 10000000f) / (30 * 10000000f);
                _nodeBoat.localPosition = Vector3.Lerp(_posBoatIn.localPosition, _posBoat.localPosition, percentage);

            }
            else if (deltaTime > 30 * 10000000L)
            {
                //wait
                _btnShopMan.gameObject.SetActive(false);
                // The waiting stage writes the out position every frame, so a view rebuilt in this
                // window shows the boat away without replaying the outbound leg.
                _nodeBoat.localPosition = _posBoatOut.localPosition;
            }
            else
            {
                // On the first frame of a trip _boatState is still Idle (set by DoBoatAction), so
                // this setup runs once: it hides the shopman and reward and shows the goods being
                // carried out.
                if (_boatState != BoatState.ActionOut)
                {
                    _boatState = BoatState.ActionOut;
                    _spineBoat.AnimationState.ClearTracks();
                    _spineBoat.AnimationState.SetAnimation(0, "zou", true);

                    _btnShopMan.gameObject.SetActive(false);
                    _nodeBoatGoods.gameObject.SetActive(true);

                    SetMissionReward(false);
                }

                // Example: 15 s elapsed gives 15/30 = 0.5, midway to the out point; a clock set
                // backwards makes t negative, which Lerp clamps to the resting point.
                float percentage = deltaTime / (30 * 10000000f);
                _nodeBoat.localPosition = Vector3.Lerp(_posBoat.localPosition, _posBoatOut.localPosition, percentage);
            }
        }

        /// <summary>
        /// Starts or restarts a trip from now; an earlier callback is overwritten and will not be
        /// called. Resetting _boatState forces the outbound setup on the next frame.
        /// </summary>
        public void DoBoatAction(bool hasShopMan, Action callback)
        {
            _boatData.isAction = true;
            _boatData.startTime = DateTime.Now.Ticks;
            _boatState = BoatState.Idle;
            _boatData.hasShopMan = hasShopMan;
            _boatData.callback = callback;
        }

        /// <summary>
        /// Only clears the flag: position, animation and nodes stay as last drawn, and the callback
        /// is not invoked.
        /// </summary>
        public void StopBoatAction()
        {
            _boatData.isAction = false;
        }

        public void SetMissionReward(bool active)
        {
            _nodeBoatReward.gameObject.SetActive(active);
        }

    }

    /// <summary>
    /// Trip state held in CacheManager; startTime is in DateTime.Now ticks, and callback is invoked
    /// when a trip passes 180 seconds.
    /// </summary>
    public class BoatData
    {
        public bool isAction;
        public long startTime;
        public bool hasShopMan;
        public Action callback;
    }

    /// <summary>
    /// Moves one animal node around a box in its parent's local space. It cycles the Animator
    /// through idle, walk and action coroutines run on an adapter added to the node, while the
    /// per-frame UpdatePosition starts the cycle and does the walking.
    /// </summary>
    public class Animal
    {
        public Transform node;
        /// <summary>
        /// Half-extents: x bounds local x to ±135, and y bounds local z to ±200; local y is never
        /// changed.
        /// </summary>
        private Vector2 _limitPosition = new Vector2(135, 200);
        private Vector3 _endPosition;
        private long _nextUpdatePositionTime;

        private Animator _animation;
        private MonoBehaviourAdapter _updateAdapter;
        private AnimalAnimState _state = AnimalAnimState.None;

        /// <summary>
        /// Each call adds a new adapter, so it is meant to be called once per node. The node starts
        /// at a random spot, facing a first random target.
        /// </summary>
        public void BindNode(Transform node)
        {
            this.node = node;
            this._animation = this.node.GetComponent<Animator>();

            this._updateAdapter = this.node.gameObject.AddComponent<MonoBehaviourAdapter>();

            RandomPosition();
            UpdateEndPosition();

            this._updateAdapter.update = UpdatePosition;

        }

        /// <summary>
        /// Idle lasts 2–5 s. Afterwards, with about 60% chance the walk state follows, otherwise
        /// the action state. Each state starts the next coroutine itself, so a single chain keeps
        /// running.
        /// </summary>
        private System.Collections.IEnumerator DoIdleWhile()
        {

            var whileTime = UnityEngine.Random.Range(2f, 5f);

            this._animation.Play("Idle");

            // StartCoroutine runs up to the first yield at once, so _state is already idle when
            // UpdatePosition checks it next frame, and no second chain is started.
            _state = AnimalAnimState.idle;

            yield return new WaitForSeconds(whileTime);

            if (UnityEngine.Random.Range(0, 1f) < 0.6f)
            {
                this._updateAdapter.StartCoroutine(this.DoWalkWhile());
            }
            else
            {
                this._updateAdapter.StartCoroutine(this.DoActionWhile());
            }
        }

        private System.Collections.IEnumerator DoWalkWhile()
        {
            // A random fraction times 7 plus 3 gives a walk of 3–10 s.
            var whileTime = UnityEngine.Random.Range(0, 1.0f) * 7f + 3f;

            this._animation.Play("Walk");

            _state = AnimalAnimState.walk;
            yield return new WaitForSeconds(whileTime);

            if (UnityEngine.Random.Range(0, 1f) < 0.6f)
            {
                this._updateAdapter.StartCoroutine(this.DoIdleWhile());
            }
            else
            {
                this._updateAdapter.StartCoroutine(this.DoActionWhile());
            }
        }



        /// <summary>
        /// Places the node at a random point within the limits, keeping its current height.
        /// </summary>
        private void RandomPosition()
        {
            var x = UnityEngine.Random.Range(-1f, 1f) * _limitPosition.x;
            var y = this.node.localPosition.y;
            var z = UnityEngine.Random.Range(-1f, 1f) * _limitPosition.y;

            var position = new Vector3(x, y, z);

            this.node.localPosition = position;
        }


        /// <summary>
        /// Picks a new walk target and schedules the next retarget 3–6 s ahead (a random 0–1 times
        /// 3, plus 3 seconds, times 10,000,000 ticks). It then turns the node about its y axis to
        /// face the target.
        /// </summary>
        private void UpdateEndPosition()
        {
            var newX = UnityEngine.Random.Range(-1f, 1f) * _limitPosition.x;
            var newY = this.node.localPosition.y;
            var newZ = UnityEngine.Random.Range(-1f, 1f) * _limitPosition.y;

            _endPosition = new Vector3(newX, newY, newZ);

            _nextUpdatePositionTime = DateTime.Now.Ticks + (long)((UnityEngine.Random.Range(0, 1.0f) * 3 + 3) * 10000000);

            var end = this.node.localPosition;
            var body = _endPosition - end;
            // Vector3.Angle returns 0–180° from +z, so the sign of x picks the side. A target
            // straight along +x gives 90°; one along -x gives 360-90 = 270°.
            var angle = Vector3.Angle(body.normalized, new Vector3(0f, 0f, 1f));
            if (body.x > 0f)
            {
                node.localEulerAngles = new Vector3(0f, angle, 0f);
            }
            else
            {
                node.localEulerAngles = new Vector3(0f, 360f - angle, 0f);
            }
        }

        public System.Collections.IEnumerator DoActionWhile()
        {
            // Mixing int and float selects the float overload, so the action lasts 3–4 s;
            // afterwards the animal always goes back to idle.
            var whileTime = UnityEngine.Random.Range(3, 4f);

            this._animation.Play("XiuXian");

            _state = AnimalAnimState.action;

            yield return new WaitForSeconds(whileTime);

            this._updateAdapter.StartCoroutine(this.DoIdleWhile());
        }

        /// <summary>
        /// Called every frame by the adapter. Only the walk state moves the node; idle and action
        /// leave it where it stopped.
        /// </summary>
        public void UpdatePosition()
        {

            if (_state == AnimalAnimState.None)
            {
                this._updateAdapter.StartCoroutine(this.DoIdleWhile());
            }

            if (_state == AnimalAnimState.walk)
            {

                // Also retargets on a timer, so a walk does not follow one straight line for more
                // than 3–6 s.
                if (DateTime.Now.Ticks > _nextUpdatePositionTime)
                {
                    UpdateEndPosition();
                }

                var start = this.node.localPosition;
                var distance = _endPosition - start;

                // Within one unit the target counts as reached; retargeting and returning keeps
                // the node from stepping back and forth over the point.
                if (distance.magnitude < 1f)
                {
                    UpdateEndPosition();
                    return;
                }

                // Steps 0.5 local units each frame toward the target; for example, a target 50
                // units away is reached in about 100 frames.
                var speed = (_endPosition - start).normalized * 0.5f;

                var newPosition = start + speed;

                this.node.localPosition = newPosition;
            }
        }
    }
}
