using System;

namespace GoogleMobileAds.Api
{
    /// <summary>Class for ad failed to load event arguments.</summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>Gets the error message.</summary>
        public string Message { get; set; }
    }
}
