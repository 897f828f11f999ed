using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// GIT 騙準模式
    /// </summary>
    public enum eResetMode
    {
        /// <summary>
        /// Index 與 WorkingDirectory 皆不進行復原的動作
        /// </summary>
        Soft = 0,

        /// <summary>
        /// 僅復原 Index 動作
        /// </summary>
        Mixed,

        /// <summary>
        /// Index 與 WorkingDirectory 皆進行復原的動作
        /// </summary>
        Hard,
    }
}
