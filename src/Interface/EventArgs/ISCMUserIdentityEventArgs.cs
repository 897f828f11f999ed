/*
 * Event data for QueryUserIdentity; Domain, UserName and Email are settable so a handler can fill
 * in the identity.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMUserIdentityEventArgs : ISCMCancelEventArgs
    {
        string Domain { get; set; }
        string UserName { get; set; }
        string Email { get; set; }
    }
}
