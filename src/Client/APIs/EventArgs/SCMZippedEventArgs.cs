/*
 * Reports the result of zipping a workspace: the workspace and archive paths, normalised to OS
 * slashes when set, plus size and checksum text. All values are assigned from inside the assembly;
 * handlers only read them.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.Environment.Extension.Interface;
using System;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    using SCMEventArgs = IXVOTIA.SCM.Interface.EventArgs;

    internal sealed class SCMZippedEventArgs : System.EventArgs, SCMEventArgs.ISCMZippedEventArgs
    {
        #region Property

        private string workspace;

        public string Workspace
        {
            get { return this.workspace; }
            internal set
            {
                this.workspace = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : FileBrowserUtility.CovertSlashType(value, eSlashType.OS);
            }
        }

        private string zipfilename;

        public string ZipFilename
        {
            get { return this.zipfilename; }
            // Uses the same rule as Workspace: null or empty becomes an empty string, and anything
            // else is converted with CovertSlashType to eSlashType.OS.
            internal set
            {
                this.zipfilename = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : FileBrowserUtility.CovertSlashType(value, eSlashType.OS);
            }
        }

        /// <summary>
        /// Size and both checksums are kept as strings exactly as supplied; no parsing or format
        /// check happens here.
        /// </summary>
        public string Size
        {
            get;
            internal set;
        }

        public string CRC32
        {
            get;
            internal set;
        }

        public string CRC64
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMZippedEventArgs()
        {

        }

        #endregion Constructor
    }
}
