using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMResolveConflictOption"/>
    public class SCMResolveConflictOption : SCMPathOption, IXVOTIA.SCM.Interface.Option.ISCMResolveConflictOption
    {
        /// <summary>
        /// Backs Action; filled only through SetAction.
        /// </summary>
        private readonly Dictionary<string, eConflictHandleAction> actions = new Dictionary<string, eConflictHandleAction>();

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMResolveConflictOption"/>
        public SCMResolveConflictOption() : base()
        {

        }

        #region Implements of ISCMResolveConflictOption

        /// <inheritdoc/>
        /// <remarks>
        /// Starts empty and is never null. Conflicted paths with no entry are left conflicted.
        /// </remarks>
        public IReadOnlyDictionary<string, eConflictHandleAction> Action { get { return actions; } }

        #endregion

        /// <summary>
        /// Sets how the conflict on <paramref name="path"/> is handled, replacing any action
        /// already set for that path.
        /// </summary>
        /// <param name="path">The full path of the conflicted entry.</param>
        /// <param name="action">The way to handle the conflict.</param>
        public void SetAction(string path, eConflictHandleAction action)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => path));
            }

            actions[path] = action;
        }
    }
}
