using System;
using System.Collections.Generic;

using IXVOTIA.SCM.Interface.Option;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// SCM 中心
    /// </summary>
    public interface ISCMCenter
    {
        /// <summary>
        /// 環境參數
        /// </summary>
        ISCMEnvironment Environment { get; }


        /// <summary>
        /// 複製儲存庫
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否複製成功</returns>
        bool CloneRepository(ISCMCloneOption option);

        /// <summary>
        /// 匯出儲存庫
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否匯出成功</returns>
        bool ExportRepository(ISCMExportOption option);

        /// <summary>
        /// 取得本機端異動的狀態紀錄
        /// </summary>
        /// <param name="option">本機端狀態參數</param>
        /// <param name="entries">異動的狀態紀錄</param>
        /// <returns>是否取得成功</returns>
        bool GetLocalStatus(ISCMStatusOption option, out IReadOnlyCollection<IFileSystemEntry> entries);

        /// <summary>
        /// 取得 SCM Url 實際支援種類
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="serverType">支援種類</param>
        /// <returns>是否取得到</returns>
        bool GetServerType(ISCMGetServerTypeOption option, out Enum.eServerType serverType);

        /// <summary>
        /// 登入指定路徑
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否登入成功</returns>
        bool Login(ISCMGetServerTypeOption option);
    }
}
