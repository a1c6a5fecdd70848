/*
 * Two states a game event's IsEnabled takes, stored as 0 and 1.
 */
namespace Game.Common
{
    /// <summary>
    /// GameEvent.IsEnabled.
    /// </summary>
    public enum EventEnabled
    {
        Closed = 0,
        Open = 1
    }
}
