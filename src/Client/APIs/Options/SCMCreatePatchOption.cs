using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMCreatePatchOption"/>
    public class SCMCreatePatchOption : SCMDiffOption, IXVOTIA.SCM.Interface.Option.ISCMCreatePatchOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMCreatePatchOption"/>
        public SCMCreatePatchOption() : base()
        {
        }

        #region Implements of ISCMCreatePatchOption

        /// <inheritdoc/>
        public bool? IncludeUntracked { get; set; }

        /// <inheritdoc/>
        public string[] ExcludeRules { get; set; }

        #endregion
    }
}
