/*
 * Declares a callback that receives AssetEventData updates from an assets manager.
 */
namespace Game.Common
{
    public interface IAssetsManagerListener
    {
        void OnUpdateCallback(AssetEventData eventData);
    }
}
