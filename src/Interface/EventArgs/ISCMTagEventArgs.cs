/*
 * Cancelable event data for ISCMTagListOption.ListTags, carrying a single IRepoTag.
 */
using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMTagEventArgs : ISCMCancelEventArgs
    {
        IRepoTag Tag { get; }
    }
}
