using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed in an Ad failed to load event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message associated with an Ad load failure.
        /// </summary>
        public string Message { get; set; }
    }
    
    /// <summary>
    /// Event args used in custom native ad events.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// The custom native template ad associated with this event.
        /// </summary>
        public CustomNativeTemplateAd nativeAd {get; set;}
    }
}
