/*
 * Declares notice screen handlers for close, detail and toggle group change.
 */
using UnityEngine;

namespace Game.Notice
{
    public interface INoticePresenter
    {
        void OnCloseClick();
        void OnDetailClick();
        void OnToggleGroupChange(int index);
    }
}
