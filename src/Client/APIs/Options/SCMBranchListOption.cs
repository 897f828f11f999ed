/*
 * Holds the settings for listing branches: a list mode, a branch identity given by
 * SpecifiedBranch, Git- and Svn-specific sub-options, and one event, ListBranches, on top of what
 * SCMGetServerTypeOption provides. The sub-options and SpecifiedBranch have private setters and
 * are created in the constructor, so callers fill them in place. ListBranchesDelegate returns the
 * raw handler chain for ListBranches, which is null until a handler has been added.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using System;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMBranchListOption"/>
    public class SCMBranchListOption : SCMGetServerTypeOption, IXVOTIA.SCM.Interface.Option.ISCMBranchListOption
    {
        private class SCMGitBranchListOption : IXVOTIA.SCM.Interface.Option.ISCMGitBranchListOption
        {
            /// <inheritdoc/>
            public string RemoteName { get; set; }
        }

        private class SCMSvnBranchListOption : IXVOTIA.SCM.Interface.Option.ISCMSvnBranchListOption
        {
            /// <inheritdoc/>
            public SCMSvnBranchListOption()
            {

            }
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMBranchListOption"/>
        public SCMBranchListOption() : base()
        {
            // The sub-options are private nested types reachable only through their interfaces, so
            // callers can set their members but cannot create or swap them; after this constructor
            // none of the three references is null.
            this.GitBranchListOption = new SCMGitBranchListOption();
            this.SvnBranchListOption = new SCMSvnBranchListOption();
            this.SpecifiedBranch = new SCMIdentity();
        }

        #region Implements of ISCMBranchListOption

        /// <inheritdoc/>
        public ISCMGitBranchListOption GitBranchListOption { get; private set; }

        /// <inheritdoc/>
        public ISCMSvnBranchListOption SvnBranchListOption { get; private set; }

        /// <inheritdoc/>
        public eBranchListMode? ListMode { get; set; }

        /// <inheritdoc/>
        public ISCMIdentity SpecifiedBranch { get; private set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        private EventHandler<ISCMBranchEventArgs> __ListBranches;
        /// <inheritdoc/>
        public event EventHandler<ISCMBranchEventArgs> ListBranches
        {
            // The backing field is passed by ref so EventDelegate can store the changed chain back
            // into it, and ListBranchesDelegate reads that same field.
            add { EventDelegate.AddDelegate(ref __ListBranches, value); }
            remove { EventDelegate.RemoveDelegate(ref __ListBranches, value); }
        }

        /// <inheritdoc/>
        public Delegate ListBranchesDelegate { get { return __ListBranches; } }

        #endregion
    }
}
