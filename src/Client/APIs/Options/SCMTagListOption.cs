using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMTagListOption"/>
    public class SCMTagListOption : SCMGetServerTypeOption, IXVOTIA.SCM.Interface.Option.ISCMTagListOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMTagListOption"/>
        public SCMTagListOption() : base()
        {
            // SpecifiedTag has a private setter and starts as None, which lists every tag.
            this.SpecifiedTag = new SCMIdentity();
        }

        #region Implements of ISCMTagListOption

        /// <inheritdoc/>
        public ISCMIdentity SpecifiedTag { get; private set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// Backing field for the event; subscription goes through EventDelegate so
        /// ListTagsDelegate can hand the combined handler to code that raises it.
        /// </summary>
        private EventHandler<ISCMTagEventArgs> __ListTags;
        /// <inheritdoc/>
        public event EventHandler<ISCMTagEventArgs> ListTags
        {
            add { EventDelegate.AddDelegate(ref __ListTags, value); }
            remove { EventDelegate.RemoveDelegate(ref __ListTags, value); }
        }

        /// <inheritdoc/>
        public Delegate ListTagsDelegate { get { return __ListTags; } }

        #endregion
    }
}
