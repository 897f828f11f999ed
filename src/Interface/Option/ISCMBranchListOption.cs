/*
 * Branch listing options: inherited server login fields, side-by-side Git and SVN sub-options, an
 * optional eBranchListMode and a SpecifiedBranch identity. Results arrive through ListBranches as
 * ISCMBranchEventArgs, mirrored by ListBranchesDelegate.
 */
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMBranchListOption : ISCMGetServerTypeOption
    {
        ISCMGitBranchListOption GitBranchListOption { get; }
        ISCMSvnBranchListOption SvnBranchListOption { get; }
        eBranchListMode? ListMode { get; set; }
        ISCMIdentity SpecifiedBranch { get; }

        event EventHandler<ISCMBranchEventArgs> ListBranches;

        Delegate ListBranchesDelegate { get; }
    }
}
