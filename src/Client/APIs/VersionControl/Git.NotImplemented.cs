/*
 * Completes Git's IVersionControl contract, declared here together with its SCMApi base, using
 * members that have no Git behaviour. Calling any of them throws NotImplementedException at once,
 * before any argument is looked at.
 */
using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.Environment.Extension.Struct;
using IXVOTIA.SCM.Interface.Option;
using System.Linq.Expressions;
using Exceptions = IXVOTIA.Git2Sharp.Exceptions;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    partial class Git : SCMApi, IVersionControl
    {
        /// <summary>
        /// The IVersionControl members Git does not implement. None of them is reached through
        /// SCMClient; like the Svn ones, each throws NotImplementedException.
        /// </summary>
        public bool CleanUpLocalRepo()
        {
            throw new NotImplementedException();
        }

        public bool EditLocalIgnoreList()
        {
            throw new NotImplementedException();
        }

        public bool EditLocalPropety()
        {
            throw new NotImplementedException();
        }

        public bool GetRemoteLogs()
        {
            throw new NotImplementedException();
        }

        public bool GetRemoteStatus()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The option is never read, so a null and a filled option both end in the same throw.
        /// </summary>
        public bool ResetLocalRepo(ISCMResetLocalOption option)
        {
            throw new NotImplementedException();
        }

        public bool RunGC()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// GitAbility overrides SwitchToBranch, SwitchToTag and SwitchToSpecifiedRevision but
        /// nothing for switching to a path, which matches this member throwing.
        /// </summary>
        public bool SwitchToSpecifiedPath(ISCMSwitchOption option)
        {
            throw new NotImplementedException();
        }
    }
}
