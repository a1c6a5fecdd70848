namespace Game.Common.UI
{
    /// <summary>
    /// A view bound to a presenter of type T that is fixed at construction.
    /// </summary>
    public abstract class UIView<T> : UIView
    {
        private T _presenter;
        
        public UIView(T presenter, UnityEngine.RectTransform rectTranform) : base(rectTranform)
        {
            this._presenter = presenter;
        }
    }
}
