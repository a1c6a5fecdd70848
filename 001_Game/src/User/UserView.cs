/*
 * Profile panel view. The constructor resolves each widget by path under Content, connects the
 * buttons to the bound IUserPresenter, and adds a PointerDownUpAdapter to the dog node; the
 * presenter sets that adapter's handlers afterwards. The presenter pushes data in through setters.
 * Progress bars show value divided by total, and a full wealth bar reveals the level-up button.
 * The cat detail list grows from one template row, cloned as needed on each opening, so it shows
 * one row per VipConfig entry plus a final info row.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.User
{
    public class UserView : UIView
    {
        IUserPresenter presenter;

        public Transform nodeDogDetail;
        /// <summary>
        /// Created in the constructor; the presenter sets its onPointerDown and onPointerUp after
        /// construction.
        /// </summary>
        public PointerDownUpAdapter pointerDownUpDogAdapter;
        public Transform nodeGloveDetail;
        public Transform nodeCatDetail;


        //region dog

        Image _spriteDog;

        
        Text _labelName;
        Text _labelId;
        Text _labelLevel;
        Text _labelScore;
        Text _labelWealth;
        Slider _sliderWealth;
        Text _labelExp;
        Slider _sliderExp;
        Image _spriteIcon;
        Image _spriteVip;
        InputField _editSign;

        Button _btnLevelUp;

        Text _labelCatLevel;
        Text _labelCatValue;
        Slider _spriteCatProgress;
        Transform _nodeCatDetailView;
        /// <summary>
        /// Row pool for the cat detail list. Element 0 is the scene's template and the source of
        /// every clone.
        /// </summary>
        List<CatDetailItem> _catDetailItems = new List<CatDetailItem>();

        
        
        public UserView(RectTransform transform) : base(transform)
        {
            Button btnCatDetailViewClose = this.transform.Find("Content/BtnCatDetailViewClose").GetComponent<Button>();
            btnCatDetailViewClose.onClick.AddListener(()=>{
                // The close button hides itself, and the show button below reveals it again, so it
                // appears only while the list is open.
                btnCatDetailViewClose.gameObject.SetActive(false);
                HideCatDetail();
            });
            Button btnCatDetailViewShow = this.transform.Find("Content/BtnCatDetailViewShow").GetComponent<Button>();
            btnCatDetailViewShow.onClick.AddListener(()=>{
                // The config is read from the cache on each click, so the list reflects the latest
                // cached VipConfig.
                VipConfig vipConfig = CacheManager.GetData<VipConfig>();
                btnCatDetailViewClose.gameObject.SetActive(true);
                ShowCatDetail(vipConfig);
            });

            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
                
                // Besides the presenter call, every close posts "change.effect" with IntValue 1,
                // even when no presenter is bound.
                Bundle bundle = new Bundle();
                bundle.IntValue = 1;
                EventManager.Post("change.effect", bundle);
            });

            Button btnRealConfirm = this.transform.Find("Content/BtnRealConfirm").GetComponent<Button>();
            btnRealConfirm.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnRealConfirmClick();
                }
            });
            Button btnShare = this.transform.Find("Content/BtnShare").GetComponent<Button>();
            btnShare.onClick.AddListener(()=>
            {
                if(presenter != null)
                {
                    presenter.OnShareClick();
                }
            });

            Button btnVip = this.transform.Find("Content/Vip").GetComponent<Button>();
            btnVip.onClick.AddListener(()=>
            {
                if(presenter != null)
                {
                    presenter.OnVipClick();
                }
            });
            _btnLevelUp = this.transform.Find("Content/BtnLevelUp").GetComponent<Button>();
            _btnLevelUp.onClick.AddListener(()=>
            {                
                if(presenter != null)
                {
                    presenter.OnLevelUpClick();
                }
            });

            _labelName = this.transform.Find("Content/LabelName").GetComponent<Text>();
            _labelId = this.transform.Find("Content/LabelId").GetComponent<Text>();
            _labelLevel = this.transform.Find("Content/Vip/LabelLevel").GetComponent<Text>();
            _labelScore = this.transform.Find("Content/LabelScore").GetComponent<Text>();
            _labelWealth = this.transform.Find("Content/Wealth/LabelValue").GetComponent<Text>();
            _sliderWealth = this.transform.Find("Content/Wealth").GetComponent<Slider>();
            _labelExp = this.transform.Find("Content/Exp/LabelValue").GetComponent<Text>();
            _sliderExp = this.transform.Find("Content/Exp").GetComponent<Slider>();
            _spriteIcon = this.transform.Find("Content/IconMask/SpriteIcon").GetComponent<Image>();
            _spriteVip = this.transform.Find("Content/Vip/SpriteVip").GetComponent<Image>();
            _editSign = this.transform.Find("Content/EditSign").GetComponent<InputField>();
            _editSign.onEndEdit.AddListener(OnSignEidtEnd);
            
            //狗
            nodeDogDetail = this.transform.Find("Content/NodeDog");
            // The adapter is added at runtime, so each UserView construction adds a new one to
            // this node.
            pointerDownUpDogAdapter = nodeDogDetail.gameObject.AddComponent<PointerDownUpAdapter>();
            _spriteDog = this.transform.Find("Content/NodeDog/Sprite").GetComponent<Image>();
            //手套
            nodeGloveDetail = this.transform.Find("Content/NodeGlove");
            //招财猫
            nodeCatDetail = this.transform.Find("Content/NodeCat");
            _labelCatLevel = this.transform.Find("Content/LabelCatLevel").GetComponent<Text>();
            _labelCatValue = this.transform.Find("Content/Cat/LabelValue").GetComponent<Text>();
            _spriteCatProgress = this.transform.Find("Content/Cat").GetComponent<Slider>();
            _nodeCatDetailView = this.transform.Find("Content/CatDetailView");
            // The detail view starts hidden, and its "Label" child becomes the first pooled row.
            _nodeCatDetailView.gameObject.SetActive(false);
            Transform nodeCatItem = _nodeCatDetailView.Find("Label");
            CatDetailItem itemCat = new CatDetailItem(nodeCatItem);
            _catDetailItems.Add(itemCat);
        }

        public void BindPresenter(IUserPresenter presenter)
        {
            this.presenter = presenter;
        }


        public void SetDog(int dog)
        {
            // Dog id 0 means no dog and hides the node. Any other id loads its icon and sizes the
            // image to the sprite.
            if (dog == 0)
            {
                nodeDogDetail.gameObject.SetActive(false);
                return;
            }
            nodeDogDetail.gameObject.SetActive(true);
            Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetDogIcon(dog));            
            _spriteDog.sprite = sprite;
            _spriteDog.SetNativeSize();
        }

        public void SetGlove(int glove)
        {
            if (glove == 0)
            {
                nodeGloveDetail.gameObject.SetActive(false);
                return;
            }
            nodeGloveDetail.gameObject.SetActive(true);
            var icon = IconUtil.GetEquipIcon(glove);
            var sprite = ResManager.Instance.Load<Sprite>(icon);
            // GetComponentInChildren checks the node itself before its children, so the first
            // Image on the node or below it receives the icon.
            nodeGloveDetail.GetComponentInChildren<Image>().sprite = sprite;
        }

        public void SetEidtSignEnable(bool enable)
        {
           
        }

        void OnSignEidtEnd(string value)
        {
            Debug.Log("editend");
            // Reads the field's text rather than the callback argument; the presenter skips saving
            // when it matches the cached intro.
            presenter.OnEditSignChange(_editSign.text);
        }
        
        public void SetSign(string sign)
        {
            _editSign.text = sign;
        }

        public void SetName(string name)
        {
            _labelName.text = name;
        }
        public void SetId(int id)
        {
            _labelId.text = string.Format("ID:  {0}",id);
        }

        public void SetLevel(int level)
        {
            _labelLevel.text = string.Format("LV.{0}",level);
        }

        /// <summary>
        /// Because total is a float, value / total divides as floats without a cast. For example,
        /// 800 of 1000 gives 0.8 and hides the level-up button, while 1000 of 1000 fills the bar
        /// and shows it.
        /// </summary>
        public void SetWealth(int value,float total)
        {
            
            // The total is printed with no decimals, so 1500.0 shows as 1500.
            _labelWealth.text = string.Format("{0}/{1}",value,total.ToString("0"));
            float percent = value / total;
            _sliderWealth.value = percent;
            if (value >= total)
            {
                //满级
                _btnLevelUp.transform.gameObject.SetActive(true);
            }
            else
            {
                _btnLevelUp.transform.gameObject.SetActive(false);
            }
            
        }

        public void SetExp(int value,int total)
        {
            _labelExp.text = string.Format("{0}/{1}",value,total);
            // Both operands are cast because integer division would truncate, for example 40/100
            // would give 0 instead of 0.4.
            float percent = (float)value / (float)total;
            _sliderExp.value = percent;
        }

        public void SetScore(int value)
        {
            _labelScore.text = value.ToString();
        }

        public void SetVip(Sprite sprite)
        {
            // A null sprite keeps the previous image rather than clearing it.
            if(sprite != null)
            {
                _spriteVip.sprite = sprite;
            }
        }

        public void SetIcon(Sprite sprite)
        {            
            // As with the VIP icon, a null avatar leaves the old picture in place.
            if(sprite != null)
            {
                _spriteIcon.sprite = sprite;
            }
        }

        /// <summary>
        /// Called from UserModule.SetCat. At the top level the value can exceed the total, and the
        /// Slider clamps the bar to its maximum.
        /// </summary>
        public void SetCat(int level,int value, int total)
        {
            _labelCatLevel.text = level.ToString();
            _labelCatValue.text = string.Format("{0}/{1}",value,total);
            float percent = (float)value / (float)total;
            _spriteCatProgress.value = percent;
        }
        public void ShowCatDetail(VipConfig vipConfig)
        {
            _nodeCatDetailView.gameObject.SetActive(true);
            // Runs one pass more than the config count, and the extra pass fills the fixed info
            // row. With 4 VIP entries there are 5 rows: the first call clones 4 from the template,
            // and later calls reuse them.
            for(int i = 0; i < vipConfig.data.Count+1; i++)
            {
                CatDetailItem item = null;
                if(i < _catDetailItems.Count)
                {
                    item = _catDetailItems[i];
                }else{
                    CatDetailItem itemEmpty = _catDetailItems[0];
                    // After reparenting, the clone copies the template's scale and local position,
                    // because SetParent keeps the world position by default.
                    Transform node = GameObject.Instantiate(itemEmpty.node);
                    node.SetParent(_catDetailItems[0].node.parent);
                    node.transform.localScale = itemEmpty.node.localScale;
                    node.transform.localPosition = itemEmpty.node.localPosition;
                    item = new CatDetailItem(node);
                    _catDetailItems.Add(item);
                }

                // Config rows show the VIP level and its wealth cap; the last pass writes the two
                // fixed strings about raising the cat level.
                if(i< vipConfig.data.Count)
                {
                VipItem vipItem = vipConfig.data[i];
                item.labelLevel.text = string.Format("{0}级财富值上限：",vipItem.VIPLevel);
                item.labelValue.text = string.Format("{0}",vipItem.VipWinGains.ToString("0"));
                }else{
                    item.labelLevel.text = "招财猫等级提升：";
                    item.labelValue.text = "充1元=1能量";
                }
                
            }
        }
        public void HideCatDetail()
        {
            _nodeCatDetailView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// One row of the cat detail list: the node's own Text is the level caption, and its LabelValue
    /// child shows the value.
    /// </summary>
    public class CatDetailItem
    {
        public Transform node;
        public Text labelLevel;
        public Text labelValue;

        public CatDetailItem(Transform node)
        {
            this.node = node;
            labelLevel = this.node.GetComponent<Text>();
            labelValue = this.node.Find("LabelValue").GetComponent<Text>();
        }
    }
}
