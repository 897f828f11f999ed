/*
 * Options for applying a patch file; every flag is a nullable bool, so a caller can leave a choice
 * unset instead of forcing true or false.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMApplyPatchOption : ISCMOption
    {
        string PatchPath { get; set; }
        bool? Backup { get; set; }
        bool? BackupIfMismatch { get; set; }
        string Prefix { get; set; }
        bool? Binary { get; set; }
        bool? IgnoreWhitespace { get; set; }
        bool? Merge { get; set; }
        /// <summary>
        /// Unsigned, so a negative strip count cannot be expressed; null leaves it unset.
        /// </summary>
        uint? Strip { get; set; }
        bool? Posix { get; set; }
    }
}
