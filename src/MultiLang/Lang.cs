// //////////////////////////////////////////////////////////////////////////
// // Summary: Multi-Language Manager Class Implementation.
// //////////////////////////////////////////////////////////////////////////

using System;
using System.Globalization;
using System.Resources;
using System.Reflection;

using IXVOTIA.Common.Utility;

//////////////////////////////////////////////////////////////////////////
// Module Namespace.

namespace IXVOTIA.SCM.MultiLang
{
    //////////////////////////////////////////////////////////////////////////
    // Class Implementation.

    /// <summary>
    /// Description: IXVOTIA.SCM's multi-language manager class. Provide Properties or methods to obtain multi-language characters.
    /// </summary>
    internal class Lang
    {
        //////////////////////////////////////////////////////////////////////////
        // Class's static member variables, constants, enums, etc. .

        // The IXVOTIA.SCM.MultiLang.Lang class object of static.
        private static Lang Instance = new Lang();

        //////////////////////////////////////////////////////////////////////////
        // Class's member variables.

        // Current multi-language culture.
        private CultureInfo currCulture = null;

        // Default multi-language culture.
        private CultureInfo defaultCulture = null;

        // The valid multi-language culture.
        private CultureInfo[] validCultures = null;

        // The IXVOTIA.SCM language resource manager.
        private ResourceManager resourceManager = null;

        //////////////////////////////////////////////////////////////////////////
        // Class constructors and Finalize(destructor).

        /// <summary>
        /// Private constructor function.
        /// </summary>
        private Lang()
        {
            // Initialize cultures.
            this.defaultCulture = new CultureInfo("en-US");
            // The current culture starts as the default one, so lookups fall back to the default
            // only after the current culture is changed.
            this.currCulture = this.defaultCulture;

            // Initialize valid cultures.
            this.validCultures = new CultureInfo[]
            {
                new CultureInfo("en-US"),
                new CultureInfo("zh-CN"),
                new CultureInfo("zh-TW")
            };

            // The base name must match the embedded resource name; a mismatch makes every lookup
            // throw MissingManifestResourceException, which Get turns into an empty string or the
            // token id.
            this.resourceManager = new ResourceManager("IXVOTIA.SCM.MultiLang.Lang", Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Finalize(destructor).
        /// </summary>
        ~Lang()
        {
            // The single static instance lives for the whole process, so this runs at most once,
            // during shutdown.
            if (this.resourceManager != null)
            {
                this.resourceManager.ReleaseAllResources();
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Class's member functions.

        /// <summary>
        /// Set multi-language culture by specified culture name.
        /// </summary>
        /// <param name="cultureName">Target culture name.</param>
        private void SetCulture(string cultureName)
        {
            // Null or empty names leave the current culture unchanged rather than resetting it to
            // the default.
            if (string.IsNullOrEmpty(cultureName))
            {
                // Ignore invalide culture name.
                return;
            }

            // Only names in the valid list are accepted, compared case-sensitively by exact name;
            // for example "zh-cn" or "fr-FR" is ignored silently.
            foreach (CultureInfo culture in this.validCultures)
            {
                if (culture.Name == cultureName)
                {
                    // Set IXVOTIA.SCM multi-language culture.
                    this.SetCulture(culture);
                    return;
                }
            }
        }

        /// <summary>
        /// Set multi-language culture by specified culture info.
        /// </summary>
        /// <param name="culture">Target culture info.</param>
        private void SetCulture(CultureInfo culture)
        {
            // A null culture is ignored, so the current culture can never become null through this
            // method.
            if (culture == null)
            {
                // Ignore invalide culture info.
                return;
            }

            // Set IXVOTIA.SCM multi-language culture.
            this.currCulture = culture;
        }

        /// <summary>
        /// Get character string with multi-language support by specified token id.
        /// </summary>
        /// <param name="tokenId">The specified token id of multi-language.</param>
        /// <param name="args">Arguments.</param>
        /// <returns>Character string with multi-language support.</returns>
        private string Get(string tokenId, params object[] args)
        {
            // Check parameters.
            if (string.IsNullOrEmpty(tokenId))
            {
                // An empty token id throws ArgumentNullException too, not ArgumentException.
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => tokenId));
            }

            // Check current resource manager and cultures.
            if (this.resourceManager == null || this.defaultCulture == null || this.currCulture == null)
            {
                // With no resource manager or culture, the token id itself is shown as the text.
                return tokenId;
            }

            // A lookup that returns null or empty in the current culture does not try the default
            // culture; only a missing-resource exception does. Both fall through to return the
            // token id.
            try
            {
                // Get character string with current culture.
                string stringGot = this.resourceManager.GetString(tokenId, this.currCulture);

                // Return character string if character string got value not empty.
                if (!string.IsNullOrEmpty(stringGot))
                {
                    // Arguments are formatted only when given, so a resource holding literal
                    // braces, such as "{x}", is safe when no arguments are passed.
                    return (args.Length == 0) ? stringGot : string.Format(stringGot, args);
                }
            }
            catch (MissingManifestResourceException)
            {
                // Return empty when character string with specified token id is not exists and current culture is default culture.
                if (this.currCulture.Name == this.defaultCulture.Name)
                {
                    // A missing resource in the default culture yields an empty string, while a
                    // missing resource in another culture yields the default text or the token id.
                    return string.Empty;
                }

                // Second attempt with the default culture, reached only after the current
                // culture's resources were missing.
                try
                {
                    // Get character string with default culture.
                    string defaultStringGot = this.resourceManager.GetString(tokenId, this.defaultCulture);

                    // Return character string if character string got value not empty.
                    if (!string.IsNullOrEmpty(defaultStringGot))
                    {
                        return (args.Length == 0) ? defaultStringGot : string.Format(defaultStringGot, args);
                    }
                }
                catch (MissingManifestResourceException)
                {
                    // Returns the token id when resources for the default culture are missing as
                    // well.
                    return tokenId;
                }
                catch (Exception)
                {
                    // No special exception handle.
                }
            }
            catch (Exception)
            {
                // No special exception handle.
            }

            // Any failure, including a format error from mismatched arguments, ends here and shows
            // the raw token id.
            return tokenId;
        }

        //////////////////////////////////////////////////////////////////////////
        // Class's static member functions.

        /// <summary>
        /// Get current culture info.
        /// </summary>
        /// <returns>Current culture info.</returns>
        public static CultureInfo GetCurrentUICulture()
        {
            // Returns the culture this class uses for its own strings, not the thread UI culture.
            return Lang.Instance.currCulture;
        }

        /// <summary>
        /// Set multi-language culture by specified culture name.
        /// </summary>
        /// <param name="cultureName">Target culture name.</param>
        public static void SetCurrentCulture(string cultureName)
        {
            Lang.Instance.SetCulture(cultureName);
        }

        /// <summary>
        /// Set multi-language culture by specified culture info.
        /// </summary>
        /// <param name="culture">Target culture info.</param>
        public static void SetCurrentCulture(CultureInfo culture)
        {
            Lang.Instance.SetCulture(culture);
        }

        /// <summary>
        /// Get character string with multi-language support by specified token id.
        /// </summary>
        /// <param name="tokenId">The specified token id of multi-language.</param>
        /// <param name="args">Arguments.</param>
        /// <returns>Character string with multi-language support.</returns>
        public static string GetString(string tokenId, params object[] args)
        {
            return Lang.Instance.Get(tokenId, args);
        }

        //////////////////////////////////////////////////////////////////////////
        // Class's static properties: the messages of the operation-canceled exceptions. Each name
        // is also its resource key (MultiLang.MultiLang.Lang.resx); the callers use them through
        // nameof. GitRepoUnReadable takes the repository URL as {0}.

        internal static string Msg_of_OperationCanceled_GitAddIndex => Lang.GetString(nameof(Msg_of_OperationCanceled_GitAddIndex));
        internal static string Msg_of_OperationCanceled_GitAddRemote => Lang.GetString(nameof(Msg_of_OperationCanceled_GitAddRemote));
        internal static string Msg_of_OperationCanceled_GitApplyPatch => Lang.GetString(nameof(Msg_of_OperationCanceled_GitApplyPatch));
        internal static string Msg_of_OperationCanceled_GitCheckoutToBranch => Lang.GetString(nameof(Msg_of_OperationCanceled_GitCheckoutToBranch));
        internal static string Msg_of_OperationCanceled_GitCheckoutToRevision => Lang.GetString(nameof(Msg_of_OperationCanceled_GitCheckoutToRevision));
        internal static string Msg_of_OperationCanceled_GitCreateBranch => Lang.GetString(nameof(Msg_of_OperationCanceled_GitCreateBranch));
        internal static string Msg_of_OperationCanceled_GitCreateCommit => Lang.GetString(nameof(Msg_of_OperationCanceled_GitCreateCommit));
        internal static string Msg_of_OperationCanceled_GitCreateTag => Lang.GetString(nameof(Msg_of_OperationCanceled_GitCreateTag));
        internal static string Msg_of_OperationCanceled_GitDeleteBranch => Lang.GetString(nameof(Msg_of_OperationCanceled_GitDeleteBranch));
        internal static string Msg_of_OperationCanceled_GitDeleteRemote => Lang.GetString(nameof(Msg_of_OperationCanceled_GitDeleteRemote));
        internal static string Msg_of_OperationCanceled_GitDeleteTag => Lang.GetString(nameof(Msg_of_OperationCanceled_GitDeleteTag));
        internal static string Msg_of_OperationCanceled_GitEditRemoteInfo => Lang.GetString(nameof(Msg_of_OperationCanceled_GitEditRemoteInfo));
        internal static string Msg_of_OperationCanceled_GitExportFile => Lang.GetString(nameof(Msg_of_OperationCanceled_GitExportFile));
        internal static string Msg_of_OperationCanceled_GitFetch => Lang.GetString(nameof(Msg_of_OperationCanceled_GitFetch));
        internal static string Msg_of_OperationCanceled_GitFetchTags => Lang.GetString(nameof(Msg_of_OperationCanceled_GitFetchTags));
        internal static string Msg_of_OperationCanceled_GitGetBranchInfo => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetBranchInfo));
        internal static string Msg_of_OperationCanceled_GitGetBranchTags => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetBranchTags));
        internal static string Msg_of_OperationCanceled_GitGetBranches => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetBranches));
        internal static string Msg_of_OperationCanceled_GitGetCommits => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetCommits));
        internal static string Msg_of_OperationCanceled_GitGetDiff => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetDiff));
        internal static string Msg_of_OperationCanceled_GitGetProcessState => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetProcessState));
        internal static string Msg_of_OperationCanceled_GitGetRemotes => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetRemotes));
        internal static string Msg_of_OperationCanceled_GitGetStatus => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetStatus));
        internal static string Msg_of_OperationCanceled_GitGetTags => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetTags));
        internal static string Msg_of_OperationCanceled_GitGetTrunkingBranchInfo => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetTrunkingBranchInfo));
        internal static string Msg_of_OperationCanceled_GitGetTrunkingBranchRevision => Lang.GetString(nameof(Msg_of_OperationCanceled_GitGetTrunkingBranchRevision));
        internal static string Msg_of_OperationCanceled_GitLocalCachNotFound => Lang.GetString(nameof(Msg_of_OperationCanceled_GitLocalCachNotFound));
        internal static string Msg_of_OperationCanceled_GitMerge => Lang.GetString(nameof(Msg_of_OperationCanceled_GitMerge));
        internal static string Msg_of_OperationCanceled_GitMergeAbort => Lang.GetString(nameof(Msg_of_OperationCanceled_GitMergeAbort));
        internal static string Msg_of_OperationCanceled_GitPushBranchToRemote => Lang.GetString(nameof(Msg_of_OperationCanceled_GitPushBranchToRemote));
        internal static string Msg_of_OperationCanceled_GitPushTag => Lang.GetString(nameof(Msg_of_OperationCanceled_GitPushTag));
        internal static string Msg_of_OperationCanceled_GitRebaseMerge => Lang.GetString(nameof(Msg_of_OperationCanceled_GitRebaseMerge));
        internal static string Msg_of_OperationCanceled_GitRebaseMergeAbort => Lang.GetString(nameof(Msg_of_OperationCanceled_GitRebaseMergeAbort));
        internal static string Msg_of_OperationCanceled_GitRemoveIndex => Lang.GetString(nameof(Msg_of_OperationCanceled_GitRemoveIndex));
        internal static string Msg_of_OperationCanceled_GitRepoUnReadable => Lang.GetString(nameof(Msg_of_OperationCanceled_GitRepoUnReadable));
        internal static string Msg_of_OperationCanceled_GitReset => Lang.GetString(nameof(Msg_of_OperationCanceled_GitReset));
        internal static string Msg_of_OperationCanceled_GitRevertAbort => Lang.GetString(nameof(Msg_of_OperationCanceled_GitRevertAbort));
        internal static string Msg_of_OperationCanceled_GitRevertFileChanges => Lang.GetString(nameof(Msg_of_OperationCanceled_GitRevertFileChanges));
        internal static string Msg_of_OperationCanceled_GitSetTrunkingBranchInfo => Lang.GetString(nameof(Msg_of_OperationCanceled_GitSetTrunkingBranchInfo));
        internal static string Msg_of_OperationCanceled_GitStash => Lang.GetString(nameof(Msg_of_OperationCanceled_GitStash));
        internal static string Msg_of_OperationCanceled_GitStashPop => Lang.GetString(nameof(Msg_of_OperationCanceled_GitStashPop));
        internal static string Msg_of_OperationCanceled_SvnAddIndex => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnAddIndex));
        internal static string Msg_of_OperationCanceled_SvnCheckoutRepo => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnCheckoutRepo));
        internal static string Msg_of_OperationCanceled_SvnCheckoutToBranch => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnCheckoutToBranch));
        internal static string Msg_of_OperationCanceled_SvnCommit => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnCommit));
        internal static string Msg_of_OperationCanceled_SvnCreateBranch => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnCreateBranch));
        internal static string Msg_of_OperationCanceled_SvnDeleteRemoteUri => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnDeleteRemoteUri));
        internal static string Msg_of_OperationCanceled_SvnExportFile => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnExportFile));
        internal static string Msg_of_OperationCanceled_SvnGetDiff => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnGetDiff));
        internal static string Msg_of_OperationCanceled_SvnGetInfo => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnGetInfo));
        internal static string Msg_of_OperationCanceled_SvnGetList => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnGetList));
        internal static string Msg_of_OperationCanceled_SvnGetLog => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnGetLog));
        internal static string Msg_of_OperationCanceled_SvnGetProperty => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnGetProperty));
        internal static string Msg_of_OperationCanceled_SvnGetStatus => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnGetStatus));
        internal static string Msg_of_OperationCanceled_SvnMerge => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnMerge));
        internal static string Msg_of_OperationCanceled_SvnRemoveIndex => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnRemoveIndex));
        internal static string Msg_of_OperationCanceled_SvnResolve => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnResolve));
        internal static string Msg_of_OperationCanceled_SvnRevertFileChanges => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnRevertFileChanges));
        internal static string Msg_of_OperationCanceled_SvnSetProperty => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnSetProperty));
        internal static string Msg_of_OperationCanceled_SvnUpdate => Lang.GetString(nameof(Msg_of_OperationCanceled_SvnUpdate));
    }
}
