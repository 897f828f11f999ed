/*
 * Diff options on top of server login fields: rename detection and externals switches, Git and SVN
 * sub-options, and identities for a reference and a start and end. Content and Patch group the
 * content-listing and patch-output settings. ListChanges reports changed entries and is mirrored
 * by ListChangesDelegate. ISCMStatusOption and ISCMCreatePatchOption extend this interface.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMDiffOption : ISCMGetServerTypeOption
    {
        bool? RenamedDetect { get; set; }
        bool? IgnoreExternals { get; set; }
        ISCMGitDiffOption GitDiffOption { get; }
        ISCMSvnDiffOption SvnDiffOption { get; }
        ISCMDiffContentOption Content { get; }
        ISCMDiffPatchOption Patch { get; }
        ISCMIdentity ReferenceName { get; }
        ISCMIdentity StartIdentity { get; }
        ISCMIdentity EndIdentity { get; }

        event EventHandler<ISCMFileSystenEntryEventArgs> ListChanges;

        Delegate ListChangesDelegate { get; }
    }
}
