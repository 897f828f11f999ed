/*
 * Fetch options with server login fields, SVN and Git fetch sub-options, BeginFetch carrying
 * repository data and a data-less EndFetch, both mirrored by Delegate properties. This is the base
 * of clone and pull options.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMFetchOption : ISCMGetServerTypeOption
    {
        ISCMSvnFetchOption SvnFetchOption { get; }
        ISCMGitFetchOption GitFetchOption { get; }

        event EventHandler<ISCMRepoEventArgs> BeginFetch;
        event EventHandler EndFetch;

        Delegate BeginFetchDelegate { get; }
        Delegate EndFetchDelegate { get; }
    }
}
