using System;

namespace Framework.Data
{
    /// <summary>
    /// A value that reports each change: setting Value raises OnDataChange with the new value. A
    /// struct, so fields of it need no new.
    /// </summary>
    public struct NotifyData<T>
    {
        private T value;

        public Action<T> OnDataChange;

        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (OnDataChange != null)
                {
                    OnDataChange(value);
                }
            }
        }
    }
}
