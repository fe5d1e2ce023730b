/*
 * Base class for mediation extras: each instance starts with an empty string dictionary that
 * subclasses fill, and each subclass must name its Android and iOS builder classes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api.Mediation
{
    // Internal base class for mediation extras.
    public abstract class MediationExtras
    {
        public MediationExtras()
        {
            this.Extras = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Extras { get; protected set; }

        public abstract string AndroidMediationExtraBuilderClassName
        {
            get;
        }

        public abstract string IOSMediationExtraBuilderClassName
        {
            get;
        }
    }
}
