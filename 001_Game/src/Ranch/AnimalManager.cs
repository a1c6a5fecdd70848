using System.Collections.Generic;
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Ranch
{
    /// <summary>
    /// The animals on the ranch map, one per LiveStock (by StockNo): each is an instance of the
    /// animal prefab under the map node, wandering between the map's edges, with its buttons
    /// wired to the presenter.
    /// </summary>
    public class AnimalManager
    {
        private const string AnimalPrefab = "PrefabsAnimal/Animal";
        // Animals keep this far from the map's edges.
        private const float Margin = 100;

        private readonly Dictionary<int, Animal> _animals = new Dictionary<int, Animal>();
        private IRanchPresenter _presenter;
        private Transform _node;

        public void SetPresenter(IRanchPresenter presenter)
        {
            _presenter = presenter;
        }

        public void BindNode(Transform node)
        {
            _node = node;
        }

        /// <summary>
        /// An animal already on the map for this stock is only updated.
        /// </summary>
        public void AddAnimal(LiveStock liveStock, AnimalItem animalItem)
        {
            if (_animals.ContainsKey(liveStock.StockNo))
            {
                UpdateAniaml(liveStock, animalItem);
                return;
            }

            var prefab = Manager<ResManager>.Instance.Load<GameObject>(AnimalPrefab).transform;
            var node = GameObject.Instantiate(prefab);
            node.SetParent(_node);
            node.localScale = Vector3.one;
            node.name = "Animal" + liveStock.StockNo;

            var animal = new Animal();
            animal.BindNode(node);
            PlaceAnimal(animal);
            animal.btnFeed.onClick.AddListener(() => _presenter.OnAnimalFeedClick(animal.liveStock));
            animal.btnGain.onClick.AddListener(() => _presenter.OnAnimalGainClick(animal.liveStock));
            // A tapped animal stops and plays its action, then goes back to its idle/walk cycle.
            animal.btnAnimal.onClick.AddListener(() =>
            {
                animal.coroutineMonoBehaviour.StopAllCoroutines();
                animal.coroutineMonoBehaviour.StartCoroutine(animal.DoActionWhile());
            });
            _animals[liveStock.StockNo] = animal;
            animal.SetAnimal(liveStock, animalItem);
        }

        /// <summary>
        /// Redraws the stock's animal; a null animalItem keeps its feed rate. A stock not yet on
        /// the map is added.
        /// </summary>
        public void UpdateAniaml(LiveStock liveStock, AnimalItem animalItem)
        {
            var animal = GetAnimal(liveStock);
            if (animal == null)
            {
                AddAnimal(liveStock, animalItem);
                return;
            }
            animal.SetAnimal(liveStock, animalItem);
        }

        public Animal GetAnimal(LiveStock liveStock)
        {
            Animal animal;
            _animals.TryGetValue(liveStock.StockNo, out animal);
            return animal;
        }

        public void DelAnimal(LiveStock liveStock)
        {
            var animal = GetAnimal(liveStock);
            if (animal == null)
            {
                return;
            }
            _animals.Remove(liveStock.StockNo);
            animal.DestroySelf();
        }

        /// <summary>
        /// Takes every animal off the map.
        /// </summary>
        public void Reset()
        {
            foreach (var animal in _animals.Values)
            {
                animal.DestroySelf();
            }
            _animals.Clear();
        }

        /// <summary>
        /// Puts the animal at a random point of the map; it walks along its row between the
        /// map's left and right edges.
        /// </summary>
        private void PlaceAnimal(Animal animal)
        {
            var area = _node as RectTransform;
            var width = area != null ? area.rect.width : 0;
            var height = area != null ? area.rect.height : 0;
            var halfWidth = Mathf.Max(0, width * 0.5f - Margin);
            var halfHeight = Mathf.Max(0, height * 0.5f - Margin);
            var y = (Random.value * 2 - 1) * halfHeight;
            var x = (Random.value * 2 - 1) * halfWidth;
            animal.SetLimitPosition(new Vector3(-halfWidth, y), new Vector3(halfWidth, y));
            animal.SetPosition(new Vector3(x, y));
        }
    }
}
