/*
 * Declares callbacks for when the version is current or an update finishes.
 */
using Framework;

namespace Game.Login
{
    public interface IHotUpdateListener
    {
        void OnVerisonUpToDate();
        void OnVerisonUpdateFinish();
    }
    
}
