using System;

using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// SCM 設定選項
    /// </summary>
    public interface ISCMOption
    {
        /// <summary>
        /// 本機端目錄路徑
        /// </summary>
        string Workspace { get; set; }

        /// <summary>
        /// 允許強制執行倉儲操作。
        /// </summary>
        bool IsForce { get; set; }

        /// <summary>
        /// 除錯顯示。
        /// <para>True ： 終止</para>
        /// <para>False ： 繼續</para>
        /// </summary>
        bool? ShowDebugMsg { get; set; }


        /// <summary>
        /// 紀錄執行中的狀況
        /// </summary>
        event EventHandler<ISCMDebugEventArgs> Debug;

        /// <summary>
        /// 通知選項執行中止計數
        /// </summary>
        event EventHandler<ISCMUserCanceledEventArgs> UserCanceled;

        /// <summary>
        /// 通知選項執行已經失敗
        /// </summary>
        event EventHandler<ISCMFailEventArgs> Fail;

        /// <summary>
        /// 設定選項執行完成
        /// </summary>
        event EventHandler Complete;


        /// <summary>
        /// 使用者取消
        /// </summary>
        Delegate UserCanceledDelegate { get; }

        /// <summary>
        /// 紀錄除錯
        /// </summary>
        Delegate DebugDelegate { get; }

        /// <summary>
        /// 執行失敗
        /// </summary>
        Delegate FailDelegate { get; }

        /// <summary>
        /// 執行完成
        /// </summary>
        Delegate CompleteDelegate { get; }
    }
}
