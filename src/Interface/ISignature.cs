using System;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 簽署訊息
    /// </summary>
    public interface ISignature
    {
        /// <summary>
        /// 名字
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Email
        /// </summary>
        string Email { get; }

        /// <summary>
        /// 日期
        /// </summary>
        DateTimeOffset When { get; }
    }
}
