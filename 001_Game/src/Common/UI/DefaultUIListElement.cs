namespace Game.Common.UI
{
    /// <summary>
    /// A row that shows one item of type T; DefaultUIListAdapter hands each row its item.
    /// </summary>
    public abstract class DefaultUIListElement<T> : UIListElement
    {
        public abstract void UpdateData(T data);
    }
}
