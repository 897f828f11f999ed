/*
 * Result data for the Zipped event, not cancelable; Size and both checksums are strings, so
 * consumers must parse them for numeric use.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMZippedEventArgs
    {
        string Workspace { get; }
        string ZipFilename { get; }
        string Size { get; }
        string CRC32 { get; }
        string CRC64 { get; }
    }
}
