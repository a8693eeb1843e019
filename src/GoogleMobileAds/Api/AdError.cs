/*
 * Two EventArgs subclasses, each with one settable Message string, for ad error events.
 */
namespace GoogleMobileAds.Api
{
    using System;

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
