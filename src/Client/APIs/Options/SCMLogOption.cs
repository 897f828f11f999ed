/*
 * Collects log query settings: a path, a reference, a revision range, a count limit, UTC time
 * bounds and author and message filters. It also holds a single ListLogHandlers callback whose
 * current delegate is exposed through ListLogDelegate. Server-type settings come from
 * SCMGetServerTypeOption.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    using EventHandler = EventHandler<ISCMLogEventArgs>;

    public class SCMLogOption : SCMGetServerTypeOption, ISCMLogOption
    {
        #region Public

        #region Property

        public string Path { get; set; }

        public ISCMIdentity ReferenceName { get; set; }

        public ISCMIdentity StartRevision { get; set; }

        public ISCMIdentity EndRevision { get; set; }

        /// <summary>
        /// MaxCount, GetChanges and IncludeStartRevision are nullable, and the constructor leaves
        /// them unset, so null means no value was given.
        /// </summary>
        public int? MaxCount { get; set; }

        public bool? GetChanges { get; set; }

        public bool? IncludeStartRevision { get; set; }

        /// <summary>
        /// SinceUTC and UntilUTC are plain DateTime values; nothing here checks their Kind or that
        /// Since comes before Until.
        /// </summary>
        public DateTime? SinceUTC { get; set; }

        public DateTime? UntilUTC { get; set; }

        public string GrepAuthor { get; set; }

        public string GrepMessage { get; set; }

        #endregion Property

        #region Events

        /// <summary>
        /// EventHandler in this file is the alias for EventHandler&lt;ISCMLogEventArgs&gt;, so this
        /// event and its backing field have the same type.
        /// </summary>
        public event EventHandler ListLogHandlers
        {
            add { EventDelegate.AddDelegate<ISCMLogEventArgs>(ref __ListLogHandlers, value); }
            remove { EventDelegate.RemoveDelegate<ISCMLogEventArgs>(ref __ListLogHandlers, value); }
        }

        /// <summary>
        /// The current log handler delegate, or null when nothing is subscribed.
        /// </summary>
        public System.Delegate ListLogDelegate
        {
            get { return __ListLogHandlers; }
        }

        #endregion Events

        #endregion Public

        #region Protected

        protected event EventHandler<ISCMLogEventArgs> __ListLogHandlers;

        #endregion Protected

        #region Constructor

        /// <summary>
        /// The three identities start as new SCMIdentity objects rather than null, so callers can
        /// fill them in without creating them first.
        /// </summary>
        public SCMLogOption()
        {
            this.ReferenceName = new SCMIdentity();
            this.StartRevision = new SCMIdentity();
            this.EndRevision = new SCMIdentity();
        }

        #endregion Constructor
    }
}
