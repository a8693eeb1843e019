/*
 * Event contract for collection changes, with its own handler delegate type.
 */
using PlatformSupport.Collections.Specialized;

namespace PlatformSupport.Collections.ObjectModel
{
    /// <summary>
    /// Inside this namespace the name resolves to this delegate, not the Specialized one, so the
    /// event below uses this type.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
