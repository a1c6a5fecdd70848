/*
 * Declares a separate presenter interface for each warehouse list: seeds, ore, dogs, red packets,
 * crops, scissors, gloves and animals. Every handler receives the row index and that row's data.
 */
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Warehouse
{
    public interface ISeedListPresenter
    {
        void OnDetailSeed(int index, Item data);
    }
    public interface IOreListPresenter
    {
        void OnOreUse(int index, Item data);
    }
    public interface IDogListPresenter
    {
        void OnDogUse(int index, Item data);
    }
    public interface IRedpacketListPresenter
    {
        void OnRedpacketUse(int index, Item data);
    }
    public interface ICropListPresenter {
        void OnCropSell(int index, Item data);
    }
    public interface IScissorsListPresenter {
        void OnScissorsSell(int index, Item data);
    }

    public interface IGloveListPresenter
    {
        /// <summary>
        /// Gloves pass a PlayerItemCard rather than an Item.
        /// </summary>
        void OnGloveUse(int index, PlayerItemCard data);
    }

    /// <summary>
    /// Animal rows carry LiveStock and offer both sell and detail actions.
    /// </summary>
    public interface IAnimalListPresenter {
        void OnAnimalSell(int index, LiveStock data);
        void OnAnimalDetail(int index, LiveStock data);
    }
}
