/*
 * Reports which eSCMAction the user canceled and in which workspace; it does not derive from
 * ISCMCancelEventArgs.
 */
using IXVOTIA.SCM.Enum;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMUserCanceledEventArgs
    {
        eSCMAction Action { get; }
        string Workspace { get; }
    }
}
