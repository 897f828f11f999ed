using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMExportOption"/>
    public class SCMExportOption : SCMCloneOption, IXVOTIA.SCM.Interface.Option.ISCMExportOption
    {
        /// <summary>
        /// Zip settings and hooks, exposed only through Zip. Zip stays null, so nothing is zipped
        /// unless a caller asks for it.
        /// </summary>
        private class SCMZipExportOption : IXVOTIA.SCM.Interface.Option.ISCMZipExportOption
        {
            /// <inheritdoc/>
            public bool? Zip { get; set; }

            /// <inheritdoc/>
            public string Filename { get; set; }

            #region Implements of ISCMSubscribeEventProvider

            private EventHandler<ISCMZippingEventArgs> __Zipping;
            /// <inheritdoc/>
            public event EventHandler<ISCMZippingEventArgs> Zipping
            {
                add { EventDelegate.AddDelegate(ref __Zipping, value); }
                remove { EventDelegate.RemoveDelegate(ref __Zipping, value); }
            }

            private EventHandler<ISCMZippedEventArgs> __Zipped;
            /// <inheritdoc/>
            public event EventHandler<ISCMZippedEventArgs> Zipped
            {
                add { EventDelegate.AddDelegate(ref __Zipped, value); }
                remove { EventDelegate.RemoveDelegate(ref __Zipped, value); }
            }

            /// <inheritdoc/>
            public Delegate ZippingDelegate { get { return __Zipping; } }

            /// <inheritdoc/>
            public Delegate ZippedDelegate { get { return __Zipped; } }

            #endregion
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMExportOption"/>
        public SCMExportOption() : base()
        {
            // Zip is always created. Paths starts empty, which the export reads as "the whole
            // repository"; OutputDir has to be set by the caller.
            this.Zip = new SCMZipExportOption();
            this.Paths = new List<string>();
        }

        #region Implements of ISCMExportOption

        /// <inheritdoc/>
        public ISCMZipExportOption Zip { get; private set; }

        /// <inheritdoc/>
        public ICollection<string> Paths { get; set; }

        /// <inheritdoc/>
        public string OutputDir { get; set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// CheckingOutEntry is raised before an entry is exported and can cancel the export;
        /// CheckedOutEntry reports it afterwards.
        /// </summary>
        private EventHandler<ISCMRepoCheckoutEntryEventArgs> __CheckingOutEntry;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckingOutEntry
        {
            add { EventDelegate.AddDelegate(ref __CheckingOutEntry, value); }
            remove { EventDelegate.RemoveDelegate(ref __CheckingOutEntry, value); }
        }

        private EventHandler<ISCMRepoCheckoutEntryEventArgs> __CheckedOutEntry;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckedOutEntry
        {
            add { EventDelegate.AddDelegate(ref __CheckedOutEntry, value); }
            remove { EventDelegate.RemoveDelegate(ref __CheckedOutEntry, value); }
        }

        /// <inheritdoc/>
        public Delegate CheckingOutEntryDelegate { get { return __CheckingOutEntry; } }

        /// <inheritdoc/>
        public Delegate CheckedOutEntryDelegate { get { return __CheckedOutEntry; } }

        #endregion
    }
}
