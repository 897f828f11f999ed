using System;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;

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

        public bool ResetLocalRepo(ISCMResetLocalOption option)
        {
            throw new NotImplementedException();
        }

        public bool RunGC()
        {
            throw new NotImplementedException();
        }

        public bool SwitchToSpecifiedPath(ISCMSwitchOption option)
        {
            throw new NotImplementedException();
        }
    }
}
