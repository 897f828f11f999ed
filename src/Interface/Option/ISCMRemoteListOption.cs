/*
 * Remote listing options with server login fields, Git and SVN sub-options, and a ListRemotes
 * event delivering ISCMRemoteEventArgs, mirrored by ListRemotesDelegate.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRemoteListOption : ISCMGetServerTypeOption
    {
        ISCMGitRemoteListOption GitRemoteListOption { get; }
        ISCMSvnRemoteListOption SvnRemoteListOption { get; }

        event EventHandler<ISCMRemoteEventArgs> ListRemotes;

        Delegate ListRemotesDelegate { get; }
    }
}
