/*
 * Holds the settings and event hooks for a merge: the branch to merge, whether the target is
 * master, a Git merge strategy and three events. The constructor creates the nested strategy
 * object and the Branch identity, and both have private setters, so callers fill them in place
 * rather than replacing them. Each event keeps its handlers in a private field through
 * EventDelegate. The matching *Delegate property returns that field, which is null while nothing
 * is subscribed.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMMergeOption"/>
    public class SCMMergeOption : SCMAuthenticationOption, IXVOTIA.SCM.Interface.Option.ISCMMergeOption
    {
        /// <summary>
        /// Git merge strategy, exposed only through GitMergeStrategy. Left null, the merge uses a
        /// rebase.
        /// </summary>
        private class SCMGitMergeStrategyOption : IXVOTIA.SCM.Interface.Option.ISCMGitMergeStrategyOption
        {
            /// <inheritdoc/>
            public eGitMergeStrategy? MergeStrategy { get; set; }
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMMergeOption"/>
        public SCMMergeOption() : base()
        {
            // The strategy object is created with MergeStrategy unset, so a caller can set it
            // without first checking GitMergeStrategy for null.
            this.GitMergeStrategy = new SCMGitMergeStrategyOption();
            // Branch has no public setter, so callers set this identity in place.
            this.Branch = new SCMIdentity();
        }

        #region Implements of ISCMMergeOption

        /// <inheritdoc/>
        public ISCMIdentity Branch { get; private set; }

        /// <inheritdoc/>
        public bool? TargetIsMaster { get; set; }

        #endregion

        #region Implements of ISCMMergeStrategyOption

        /// <inheritdoc/>
        public ISCMGitMergeStrategyOption GitMergeStrategy { get; private set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// MergeConflictionOccur is raised between BeginMergeBranches and EndMergeBranches when
        /// the merge stops on conflicts.
        /// </summary>
        private EventHandler<ISCMMergeBranchEventArgs> __BeginMergeBranches;
        /// <inheritdoc/>
        public event EventHandler<ISCMMergeBranchEventArgs> BeginMergeBranches
        {
            // The field is passed by ref so that EventDelegate updates the backing field itself,
            // and BeginMergeBranchesDelegate sees the change.
            add { EventDelegate.AddDelegate(ref __BeginMergeBranches, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginMergeBranches, value); }
        }

        /// <summary>
        /// This event uses the conflict argument type, while the begin and end events share
        /// ISCMMergeBranchEventArgs.
        /// </summary>
        private EventHandler<ISCMMergeBranchConflictEventArgs> __MergeConflictionOccur;
        /// <inheritdoc/>
        public event EventHandler<ISCMMergeBranchConflictEventArgs> MergeConflictionOccur
        {
            // Handlers are added to the same field that MergeConflictionOccurDelegate returns.
            add { EventDelegate.AddDelegate(ref __MergeConflictionOccur, value); }
            remove { EventDelegate.RemoveDelegate(ref __MergeConflictionOccur, value); }
        }

        /// <summary>
        /// This field backs the event that closes the merge, and EndMergeBranchesDelegate returns
        /// it.
        /// </summary>
        private EventHandler<ISCMMergeBranchEventArgs> __EndMergeBranches;
        /// <inheritdoc/>
        public event EventHandler<ISCMMergeBranchEventArgs> EndMergeBranches
        {
            add { EventDelegate.AddDelegate(ref __EndMergeBranches, value); }
            // Removal also goes through EventDelegate by ref, so EndMergeBranchesDelegate returns
            // null once the last handler is gone.
            remove { EventDelegate.RemoveDelegate(ref __EndMergeBranches, value); }
        }

        /// <inheritdoc/>
        public Delegate BeginMergeBranchesDelegate { get { return __BeginMergeBranches; } }

        /// <inheritdoc/>
        public Delegate MergeConflictionOccurDelegate { get { return __MergeConflictionOccur; } }

        /// <inheritdoc/>
        public Delegate EndMergeBranchesDelegate { get { return __EndMergeBranches; } }

        #endregion
    }
}
