namespace Game.Common
{
    /// <summary>
    /// Event names posted through EventManager.
    /// </summary>
    public class EventName
    {
        public const string Toast = "Toast";
    }
}
