/*
 * Event data that carries one settable message string to its handlers.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message{get; set;}
    }
}
