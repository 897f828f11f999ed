/*
 * Extends merge event data with the collection of conflicting entries and a per-entry resolution
 * map that handlers fill through SetAction. Handlers can also set Abort, Continue, Skip and
 * AutoStashGuid; the workspace, branches and cancel flag come from SCMMergeBranchEventArgs.
 * Entries has to be assigned before SetAction is called, because SetAction checks membership
 * against it.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMMergeBranchConflictEventArgs : SCMMergeBranchEventArgs, ISCMMergeBranchConflictEventArgs
    {
        #region Property

        public IReadOnlyCollection<IXVOTIA.SCM.Interface.IFileSystemEntry> Entries
        {
            get;
            internal set;
        }

        /// <summary>
        /// Read-only view over the private map, so outside code can change resolutions only through
        /// SetAction.
        /// </summary>
        public IReadOnlyDictionary<IXVOTIA.SCM.Interface.IFileSystemEntry, IXVOTIA.SCM.Enum.eConflictHandleAction> Actions
        {
            get { return this.actions; }
        }

        /// <summary>
        /// Written only by SetAction, so every key is an entry that was in Entries when its action
        /// was set.
        /// </summary>
        private Dictionary<IFileSystemEntry, eConflictHandleAction> actions =
            new Dictionary<IFileSystemEntry, eConflictHandleAction>();

        #endregion Property

        #region Constructor

        internal SCMMergeBranchConflictEventArgs()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Throws ArgumentNullException for a null entry and ArgumentException for one not in
        /// Entries. A second call for the same entry overwrites the earlier action rather than
        /// throwing, e.g. setting A twice leaves only the second action for A.
        /// </summary>
        public void SetAction(IFileSystemEntry entry, eConflictHandleAction action)
        {
            if (entry == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName<IFileSystemEntry>(() => entry));
            }

            if (!this.Entries.Contains(entry))
            {
                throw new ArgumentException(
                    CallerUtility.GetMemberName<IFileSystemEntry>(() => entry) + " is not a conflict entry.");
            }

            this.actions[entry] = action;
        }

        public bool Abort
        {
            get;
            set;
        }

        public bool Continue
        {
            get;
            set;
        }


        public bool Skip
        {
            get;
            set;
        }

        public string AutoStashGuid
        {
            get;
            set;
        }
    }
}
