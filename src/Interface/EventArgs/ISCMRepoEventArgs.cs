/*
 * Base for repository-scoped event data: cancel members plus the IRepoBase the event concerns.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoEventArgs : ISCMCancelEventArgs
    {
        IRepoBase Repo { get; }
    }
}
