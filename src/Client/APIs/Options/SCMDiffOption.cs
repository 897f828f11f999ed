using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMDiffOption"/>
    public class SCMDiffOption : SCMGetServerTypeOption, IXVOTIA.SCM.Interface.Option.ISCMDiffOption
    {
        /// <summary>
        /// Has no members; it exists so GitDiffOption is never null.
        /// </summary>
        private class SCMGitDiffOption : IXVOTIA.SCM.Interface.Option.ISCMGitDiffOption
        {
        }

        /// <summary>
        /// Has no members; it exists so SvnDiffOption is never null.
        /// </summary>
        private class SCMSvnDiffOption : IXVOTIA.SCM.Interface.Option.ISCMSvnDiffOption
        {
        }

        /// <summary>
        /// Diff-content settings, exposed only through Content. Paths starts empty, which the diff
        /// code reads as "every changed entry".
        /// </summary>
        private class SCMDiffContentOption : IXVOTIA.SCM.Interface.Option.ISCMDiffContentOption
        {
            /// <inheritdoc/>
            public SCMDiffContentOption()
            {
                this.Paths = new List<string>();
            }

            /// <inheritdoc/>
            public ICollection<string> Paths { get; set; }

            #region Implements of ISCMSubscribeEventProvider

            private EventHandler<ISCMFileSystenEntryDiffEventArgs> __ListDiffContents;
            /// <inheritdoc/>
            public event EventHandler<ISCMFileSystenEntryDiffEventArgs> ListDiffContents
            {
                add { EventDelegate.AddDelegate(ref __ListDiffContents, value); }
                remove { EventDelegate.RemoveDelegate(ref __ListDiffContents, value); }
            }

            /// <inheritdoc/>
            public Delegate ListDiffContentsDelegate { get { return __ListDiffContents; } }

            #endregion
        }

        /// <summary>
        /// Patch-file settings, exposed only through Patch. OutputDir and Filename stay null until
        /// set; CreatePatch requires both.
        /// </summary>
        private class SCMDiffPatchOption : IXVOTIA.SCM.Interface.Option.ISCMDiffPatchOption
        {
            /// <inheritdoc/>
            public string OutputDir { get; set; }

            /// <inheritdoc/>
            public string Filename { get; set; }

            #region Implements of ISCMSubscribeEventProvider

            private EventHandler<ISCMFileSystenEntryEventArgs> __Patched;
            /// <inheritdoc/>
            public event EventHandler<ISCMFileSystenEntryEventArgs> Patched
            {
                add { EventDelegate.AddDelegate(ref __Patched, value); }
                remove { EventDelegate.RemoveDelegate(ref __Patched, value); }
            }

            /// <inheritdoc/>
            public Delegate PatchedDelegate { get { return __Patched; } }

            #endregion
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMDiffOption"/>
        public SCMDiffOption() : base()
        {
            // The sub-options and the three identities are always created, so the diff code can
            // read them without a null check. Identities of type None mean "not given".
            this.GitDiffOption = new SCMGitDiffOption();
            this.SvnDiffOption = new SCMSvnDiffOption();
            this.Content = new SCMDiffContentOption();
            this.Patch = new SCMDiffPatchOption();
            this.ReferenceName = new SCMIdentity();
            this.StartIdentity = new SCMIdentity();
            this.EndIdentity = new SCMIdentity();
        }

        #region Implements of ISCMDiffOption

        /// <inheritdoc/>
        public bool? RenamedDetect { get; set; }

        /// <inheritdoc/>
        public bool? IgnoreExternals { get; set; }

        /// <inheritdoc/>
        public ISCMGitDiffOption GitDiffOption { get; private set; }

        /// <inheritdoc/>
        public ISCMSvnDiffOption SvnDiffOption { get; private set; }

        /// <inheritdoc/>
        public ISCMDiffContentOption Content { get; private set; }

        /// <inheritdoc/>
        public ISCMDiffPatchOption Patch { get; private set; }

        /// <inheritdoc/>
        public ISCMIdentity ReferenceName { get; private set; }

        /// <inheritdoc/>
        public ISCMIdentity StartIdentity { get; private set; }

        /// <inheritdoc/>
        public ISCMIdentity EndIdentity { get; private set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// Backing field for the event; subscription goes through EventDelegate so
        /// ListChangesDelegate can hand the combined handler to code that raises it.
        /// </summary>
        private EventHandler<ISCMFileSystenEntryEventArgs> __ListChanges;
        /// <inheritdoc/>
        public event EventHandler<ISCMFileSystenEntryEventArgs> ListChanges
        {
            add { EventDelegate.AddDelegate(ref __ListChanges, value); }
            remove { EventDelegate.RemoveDelegate(ref __ListChanges, value); }
        }

        /// <inheritdoc/>
        public Delegate ListChangesDelegate { get { return __ListChanges; } }

        #endregion
    }
}
