/*
 * Shows an adoption panel for one animal. The constructor wires up labels, buttons, a weight
 * slider and five reward icon slots. SetData fills them from an AnimalItem and restores the last
 * chosen weight. The slider and the add and delete buttons keep _weight, its label and the derived
 * price text in step. Adopting or closing saves _weight per animal number in PlayerPrefs. Adopting
 * also passes the weight to the callback set by SetCallback, which Hide clears. SetData must run
 * before any input, because every handler reads _animalItem.
 */
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using Game.Common.FarmConfigData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class AnimalAdoptView : UIView
    {
        IRanchPresenter presenter;

        Text _labelName;
        Image _spriteIcon;
        Text _labelAdoptPrice;

        Text _labelPrice;
        Text _labelWeight;
        Text _labelTime;
        Text _labelWeath;

        Text _labelDescription;
        Button _btnAdd;
        Button _btnDel;

        AnimalItem _animalItem;

        Slider _sliderWeight;

        Text _textWeight;

        List<Image> _rewardImages;

        /// <summary>
        /// Receives the chosen weight on adopt. It is cleared in Hide, so a hidden panel keeps no
        /// caller's handler.
        /// </summary>
        Action<int> _adoptCallback;
        /// <summary>
        /// Current chosen weight as a whole number. The slider, the add and delete buttons and the
        /// PlayerPrefs save all read or write it.
        /// </summary>
        int _weight;

        public AnimalAdoptView(RectTransform transform) : base(transform)
        {
            _labelPrice = this.transform.Find("Content/LabelPrice").GetComponent<Text>();
            _labelWeight = this.transform.Find("Content/LabelWeight").GetComponent<Text>();
            _labelTime = this.transform.Find("Content/LabelTime").GetComponent<Text>();
            _labelWeath = this.transform.Find("Content/LabelWeath").GetComponent<Text>();
            _labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            _spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
            _labelAdoptPrice = this.transform.Find("Content/Cost/LabelValue").GetComponent<Text>();
            _labelDescription = this.transform.Find("Content/LabelDescription").GetComponent<Text>();


            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);

            var btnAdopt = this.transform.Find("Content/BtnAdopt").GetComponent<Button>();
            btnAdopt.onClick.AddListener(OnAdoptClick);

            _btnAdd = this.transform.Find("Content/BtnAdd").GetComponent<Button>();
            _btnAdd.onClick.AddListener(OnAddClick);

            _btnDel = this.transform.Find("Content/BtnDel").GetComponent<Button>();
            _btnDel.onClick.AddListener(OnDelClick);

            _textWeight = transform.Find("Content/LimitWeight/LabelValue").GetComponent<Text>();

            _sliderWeight = this.transform.Find("Content/Slider").GetComponent<Slider>();
            _sliderWeight.onValueChanged.AddListener(OnSliderChange);

            _rewardImages = new List<Image>();
            // Exactly five reward slots, Image0 to Image4, are cached. SetData fills them by
            // reward position.
            for (int i = 0; i < 5; i++)
            {
                _rewardImages.Add(this.transform.Find($"Content/LabelReward/Board/Item/Image{i}").GetComponent<Image>());
            }
        }

        public void SetPresenter(IRanchPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(AnimalItem animalItem)
        {
            // Assigned first because changing the slider range or value below can fire
            // OnSliderChange, which reads _animalItem.
            _animalItem = animalItem;        
            _labelName.text = animalItem.AnimalName;
            _labelAdoptPrice.text = animalItem.BabyCoin.ToString();
            _labelPrice.text = $"{animalItem.CoinPerKG}/斤";
            _labelWeight.text = $"{animalItem.MinWeight}-{animalItem.MaxWeight}斤";
            _labelTime.text = animalItem.Growth.ToString();

            string animalIcon = IconUtil.GetAnimalIcon(_animalItem.AnimalNo);
            _spriteIcon.sprite = null;
            var icon = Manager<ResManager>.Instance.Load<Sprite>(animalIcon);
            _spriteIcon.sprite = icon;
            // The range is set before the slider value, so the restored weight is not clamped
            // against the previous animal's bounds.
            SetLimitWeight(animalItem.MinWeight, animalItem.MaxWeight);

            _weight = GetWeight();
            // PlayerPrefs.GetInt returns 0 for a missing key, so an animal with no saved weight
            // starts at its MaxWeight.
            if (_weight == 0)
            {
                _weight = _animalItem.MaxWeight;
            }
            // Uses integer math: CoinPerKG 25 and weight 4 give 25 / 10 = 2, then 2 * 3 = 6. Any
            // CoinPerKG from 0 to 9 gives 0. Each weight handler repeats this formula.
            int price = (animalItem.CoinPerKG / 10) * (_weight - 1);
            _labelWeath.text = $"{price}克";
            // Setting the value can raise onValueChanged, which reruns OnSliderChange with the
            // same weight.
            _sliderWeight.value = _weight;
            _textWeight.text = _weight.ToString();

            _labelDescription.text = animalItem.Description;

            // Every slot is hidden first, so slots beyond this animal's reward count do not keep
            // icons from a previously shown animal.
            for (int i = 0; i < _rewardImages.Count; i++)
            {
                _rewardImages[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < animalItem.AnimalItems.Count; i++)
            {
                Item item = animalItem.AnimalItems[i];
                Image image = _rewardImages[i];
                var animalAdoptSmallIcon = IconUtil.GetAnimalAdoptSmallIcon(item.ItemFrom, item.ItemID);
                // A reward with no icon path leaves its slot hidden and is skipped.
                if (string.IsNullOrEmpty(animalAdoptSmallIcon))
                {
                    image.gameObject.SetActive(false);
                    continue;
                }
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(animalAdoptSmallIcon);
                var tmpImg = image.gameObject.GetComponent<Image>();
                tmpImg.sprite = sprite;
                tmpImg.SetNativeSize();
                image.gameObject.SetActive(true);
                // Feed and water icons replace the native size just applied with fixed sizes.
                // Icons from other sources keep their native size.
                if (item.ItemFrom == ItemFrom.Feeds)
                {
                    (tmpImg.transform as RectTransform).sizeDelta = new Vector2(27.31f,29.73f);
                }
                else if (item.ItemFrom == ItemFrom.water)
                {
                    (tmpImg.transform as RectTransform).sizeDelta = new Vector2(25f, 23f);
                }
            }

        }

        public void SetCallback(Action<int> callback)
        {
            _adoptCallback = callback;
        }

        private void SetLimitWeight(int minWeight, int maxWeight)
        {
            _sliderWeight.minValue = minWeight;
            _sliderWeight.maxValue = maxWeight;
        }

        private void OnSliderChange(float value)
        {
            // The cast truncates toward zero, so a slider value of 3.7 becomes weight 3.
            _weight = (int)value;
            _textWeight.text = _weight.ToString();
            int price = (_animalItem.CoinPerKG / 10) * (_weight - 1);
            _labelWeath.text = $"{price}克";
        }

        private void OnAddClick()
        {
            // Steps up by one and clamps to the slider maximum. Assigning the slider value may
            // also fire OnSliderChange, which computes the same label and price.
            _weight++;
            if (_weight > _sliderWeight.maxValue)
            {
                _weight = Mathf.RoundToInt(_sliderWeight.maxValue);
            }
            _sliderWeight.value = _weight;
            _textWeight.text = _weight.ToString();
            int price = (_animalItem.CoinPerKG / 10) * (_weight - 1);
            _labelWeath.text = $"{price}克";
        }

        private void OnDelClick()
        {
            // Mirrors OnAddClick: steps down by one and clamps at the slider minimum instead.
            _weight--;
            if (_weight < _sliderWeight.minValue)
            {
                _weight = Mathf.RoundToInt(_sliderWeight.minValue);
            }
            _sliderWeight.value = _weight;
            _textWeight.text =_weight.ToString();
            int price = (_animalItem.CoinPerKG / 10) * (_weight - 1);
            _labelWeath.text = $"{price}克";
        }

        /// <summary>
        /// The key includes the animal number, so each animal remembers its own last weight. A
        /// result of 0 means nothing was stored.
        /// </summary>
        private int GetWeight()
        {
            return PlayerPrefs.GetInt($"ANIMAL_WEIGHT_{_animalItem.AnimalNo}");
        }

        private void SetWeight(int weight)
        {
            PlayerPrefs.SetInt($"ANIMAL_WEIGHT_{_animalItem.AnimalNo}",weight);
        }
        private void OnAdoptClick()
        {
            // The weight is saved before the callback runs, so it persists even if the callback
            // hides or rebinds the view.
            SetWeight(_weight);
            _adoptCallback?.Invoke(_weight);
        }

        private void OnCloseClick()
        {
            // Closing also saves the weight, so a choice made without adopting is restored the
            // next time SetData runs for that animal.
            SetWeight(_weight);
            Hide();
        }

        public void Hide()
        {
            base.Hide();
            // Once the callback is cleared, a later adopt click only saves the weight until
            // SetCallback is called again.
            _adoptCallback = null;
        }
    }
}
