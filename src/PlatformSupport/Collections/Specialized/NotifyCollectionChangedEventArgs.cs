/*
 * Lists the kinds of collection change, with Add at 0, and declares a handler delegate.
 */
using PlatformSupport.Collections.ObjectModel;

namespace PlatformSupport.Collections.Specialized
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset
    }

    /// <summary>
    /// It has the same signature as the ObjectModel delegate but is a distinct type, so an instance
    /// of one cannot be assigned to the other.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
