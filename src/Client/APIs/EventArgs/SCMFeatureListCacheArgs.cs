/*
 * Event data that pairs a URL with a FeatureListCache and inherits cancellation from
 * SCMCancelEventArgs; the cache setter is public, so a handler may replace the cache, while the
 * URL can only be set from inside the assembly.
 */
using IXVOTIA.Environment.Extension.Struct;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface;
using System;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMFeatureListCacheArgs : SCMCancelEventArgs, ISCMFeatureListCacheEventArgs
    {
        public string URL
        {
            get;
            internal set;
        }

        public FeatureListCache FeatureListCache
        {
            get;
            set;
        }

        #region Constructor

        internal SCMFeatureListCacheArgs()
        {

        }

        #endregion Constructor

        #region ISCMCancelEventArgs

        /// <summary>
        /// Forwards the interface Cancel to the inherited Cancel member so both views share one
        /// flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }

        #endregion ISCMCancelEventArgs
    }
}
