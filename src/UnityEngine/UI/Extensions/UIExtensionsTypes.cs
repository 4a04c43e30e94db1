/*
 * Holds the enums for gradient direction, gradient mode and navigation mode, plus the interface a
 * box-selectable object exposes.
 */
namespace UnityEngine.UI.Extensions
{
    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }

    public enum GradientMode
    {
        Global,
        Local
    }

    public enum NavigationMode
    {
        Auto,
        Manual
    }

    /// <summary>
    /// A Unity Component already has a transform property, so a component implementing this
    /// interface only needs to add selected and preSelected.
    /// </summary>
    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }
        Transform transform { get; }
    }
}
