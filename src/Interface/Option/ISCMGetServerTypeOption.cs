/*
 * Adds URL, username, password and an optional eServerType for login to the authentication hooks.
 * This is the base of fetch, diff, log, push, switch and the listing options.
 */
using IXVOTIA.SCM.Enum;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGetServerTypeOption : ISCMAuthenticationOption
    {
        string URL { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        eServerType? LoginType { get; set; }
    }
}
