/// <summary>
/// RegisterEvent accepts an event name and returns without using it.
/// </summary>
public class EventSystem
{
    static public void RegisterEvent(string eventName)
    {
    }
}
