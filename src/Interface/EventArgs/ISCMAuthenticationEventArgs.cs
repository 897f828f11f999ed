using System;

using IXVOTIA.Common.Utility.Credentials;
using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository Authentication 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMAuthenticationEventArgs : ISCMRepoEventArgs, ISCMCancelEventArgs
    {
        /// <summary>
        /// 認證資訊
        /// </summary>
        UrlCredential Credential { get; }


        /// <summary>
        /// 允許設置使用者名稱。
        /// </summary>
        bool AllowSetupUsername { get; set; }

        /// <summary>
        /// 認證狀態是否受單一登入控制。
        /// <para>True ：  受單一登入控制</para>
        /// <para>False ： 不受單一登入控制</para>
        /// </summary>
        bool? AccountManagedByDomain { get; set; }
    }
}
