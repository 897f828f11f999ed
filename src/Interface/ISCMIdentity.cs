using System;

using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 項目標識
    /// </summary>
    public interface ISCMIdentity
    {
        /// <summary>
        /// 項目型態
        /// </summary>
        eSCMIdentityType Type { get; set; }

        /// <summary>
        /// 項目標識
        /// </summary>
        string Identity { get; set; }


        /// <summary>
        /// 取得項目標識
        /// </summary>
        /// <returns>轉換後的項目標識</returns>
        string GetIdentifier();
    }
}
