/*
 * Clone options on top of fetch options: Git and SVN sub-options, the Identity to clone, and
 * optional switches for externals, listing checkout targets and using a cache. Ten events cover a
 * clone: a feature-list cache query, per-server login begin, prompt and end, checkout target
 * choice, clone begin, per-entry and end, and begin and end of a repository-cache clone, each
 * mirrored by a Delegate property. ISCMExportOption extends this interface.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMCloneOption : ISCMFetchOption
    {
        ISCMGitCloneOption GitCloneOption { get; }
        ISCMSvnCloneOption SvnCloneOption { get; }
        ISCMIdentity Identity { get; }
        bool? IgnoreExternals { get; set; }
        bool? ListAvailableCheckoutTargets { get; set; }
        bool? UseCache { get; set; }

        event EventHandler<ISCMFeatureListCacheEventArgs> QueryFeatureListCache;
        event EventHandler<ISCMFeatureServerEventArgs> BeginLoginServer;
        /// <summary>
        /// Carries only the base cancel event data, with no server details.
        /// </summary>
        event EventHandler<ISCMCancelEventArgs> PromptLoginNextServer;
        event EventHandler<ISCMFeatureServerEventArgs> EndLoginServer;
        /// <summary>
        /// Handlers receive the offered targets and choose one by setting CheckoutTarget on the
        /// event data.
        /// </summary>
        event EventHandler<ISCMRepoChooseCheckoutTargetEventArgs> ChooseCheckoutTarget;
        event EventHandler<ISCMRepoCloneEventArgs> BeginClone;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry;
        event EventHandler<ISCMRepoCloneEventArgs> EndClone;
        /// <summary>
        /// Repository-cache clone events reuse the ordinary clone event data type.
        /// </summary>
        event EventHandler<ISCMRepoCloneEventArgs> BeginCloneRepoCache;
        event EventHandler<ISCMRepoCloneEventArgs> EndCloneRepoCache;

        Delegate QueryFeatureListCacheDelegate { get; }
        Delegate BeginLoginServerDelegate { get; }
        Delegate PromptLoginNextServerDelegate { get; }
        Delegate EndLoginServerDelegate { get; }
        Delegate ChooseCheckoutTargetDelegate { get; }
        Delegate BeginCloneDelegate { get; }
        Delegate CheckoutEntryDelegate { get; }
        Delegate EndCloneDelegate { get; }
        Delegate BeginCloneRepoCacheDelegate { get; }
        Delegate EndCloneRepoCacheDelegate { get; }
    }
}
