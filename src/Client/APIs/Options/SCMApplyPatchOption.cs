using IXVOTIA.SCM.Interface;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMApplyPatchOption"/>
    public class SCMApplyPatchOption : SCMOption, IXVOTIA.SCM.Interface.Option.ISCMApplyPatchOption
    {
        /// <inheritdoc/>
        public string PatchPath { get; set; }

        /// <inheritdoc/>
        public bool? Backup { get; set; }

        /// <inheritdoc/>
        public bool? BackupIfMismatch { get; set; }

        /// <inheritdoc/>
        public string Prefix { get; set; }

        /// <inheritdoc/>
        public bool? Binary { get; set; }

        /// <inheritdoc/>
        public bool? IgnoreWhitespace { get; set; }

        /// <inheritdoc/>
        public bool? Merge { get; set; }

        /// <inheritdoc/>
        public uint? Strip { get; set; }

        /// <inheritdoc/>
        public bool? Posix { get; set; }
    }
}
