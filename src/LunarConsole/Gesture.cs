/*
 * Enumerates console gestures; SwipeDown is its only member.
 */
namespace LunarConsole
{
    public enum Gesture
    {
        SwipeDown
    }
}
