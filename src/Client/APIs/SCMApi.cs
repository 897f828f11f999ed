using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Unit;

namespace IXVOTIA.SCM.Client.APIs
{
    /// <summary>
    /// Provides the basic operation.
    /// </summary>
    internal abstract class SCMApi
    {
        /// <summary>
        /// Gets the client of SCM.
        /// </summary>
        public SCMClient Client
        {
            get;
            private set;
        }

        public SCMCenter Center
        {
            get; private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SCMApi"/> class.
        /// </summary>
        /// <param name="client">The <see cref="SCMClient"/>.</param>
        /// <param name="center">The <see cref="SCMCenter"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="client"/> is null.
        /// </exception>
        protected SCMApi(SCMClient client, SCMCenter center)
        {
            if (client == null)
            {
                throw new ArgumentNullException(CallerUtility<SCMClient>.GetMemberName(() => client));
            }

            if (center == null)
            {
                throw new ArgumentNullException(CallerUtility<SCMCenter>.GetMemberName(() => center));
            }

            this.Client = client;
            this.Center = center;
        }

        /// <summary>
        /// Notifies event handler.
        /// </summary>
        /// <param name="action">The SCM action.</param>
        /// <param name="eventDelegate">The generic event delegate.</param>
        /// <param name="cancelEventDelegate">The generic cancellation event delegate.</param>
        /// <param name="args">The <see cref="SCMCancelEventArgs"/>.</param>
        /// <returns>true if valid event. Otherwise, false.</returns>
        protected bool NotifyEventHander(eSCMAction action, Delegate eventDelegate, Delegate cancelEventDelegate, SCMCancelEventArgs args)
        {
            // Listeners run first and may set Cancel on the shared args. The cancel event is
            // raised only after they have all returned.
            eventDelegate.NotifyEventHander(this.Client, args);
            // A Cancel set by a listener stops the operation even when no cancel delegate is
            // supplied; the null delegate is then simply not raised.
            if (args.Cancel)
            {
                // The user-canceled args carry the action and the current workspace so that
                // listeners can tell which operation was stopped.
                SCMUserCanceledEventArgs argument = new SCMUserCanceledEventArgs { Action = action, Workspace = this.Center.Environment.Workspace };
                cancelEventDelegate.NotifyEventHander(this.Client, argument);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Notifies event handler.
        /// </summary>
        /// <param name="eventDelegate">The generic event delegate. Nothing happens when it is null.</param>
        /// <param name="sender">The sender passed to the handlers.</param>
        /// <param name="args">The event arguments.</param>
        /// <remarks>
        /// Unlike the overload above, there is no cancel check; a Cancel set by a handler is left
        /// for the caller to read.
        /// </remarks>
        protected void NotifyEventHander(Delegate eventDelegate, object sender, System.EventArgs args)
        {
            eventDelegate.NotifyEventHander(sender, args);
        }

        /// <summary>
        /// Notifies event handler if failed to execute the scm command.
        /// </summary>
        /// <param name="option">
        ///     The scm command option.
        /// </param>
        /// <param name="errorCode">
        ///     The error code.
        /// </param>
        /// <param name="message">
        ///     The error message.
        /// </param>
        protected void NotifyFail(ISCMOption option, int errorCode, string message)
        {
            option.FailDelegate.NotifyEventHander(this.Client, new SCMFailEventArgs(errorCode, message));
        }

        /// <summary>
        /// Notifies event handler if failed to execute the scm command.
        /// </summary>
        /// <param name="option">
        ///     The scm command option.
        /// </param>
        /// <param name="error">
        ///     The error code.
        /// </param>
        /// <param name="message">
        ///     The error message.
        /// </param>
        /// <param name="msgArgs">
        ///     The arguments.
        /// </param>
        protected void NotifyFail(ISCMOption option, int error, string message, params string[] msgArgs)
        {
            // The message is a composite format string. Braces that do not match msgArgs make
            // string.Format throw instead of raising the fail event.
            this.NotifyFail(option, error, string.Format(message, msgArgs));
        }

        /// <summary>
        /// Notifies event handler if failed to execute the scm command.
        /// </summary>
        /// <param name="option">
        ///     The scm command option.
        /// </param>
        /// <param name="error">
        ///     The error code.
        /// </param>
        /// <param name="e">
        ///     The <see cref="Exception"/>.
        /// </param>
        protected void NotifyFail(ISCMOption option, int error, Exception e)
        {
            string message;
            // Only messages are collected here. The stack trace helper exists only in DEBUG builds
            // and is not called from this path.
            this.CollectExceptionMessage(e, out message);
            this.NotifyFail(option, error, message);
        }

        /// <summary>
        /// Collects the exception message.
        /// </summary>
        /// <param name="e">The <see cref="Exception"/>.</param>
        /// <param name="message">The output parameter. It contains the exception message.</param>
        private void CollectExceptionMessage(Exception e, out string message)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(e.Message);
            Exception innerEx = e.InnerException;

            // The whole inner-exception chain is walked, one message per line, with the outermost
            // message first. For example, an outer "A" around an inner "B" gives "A", a new line,
            // then "B".
            while (innerEx != null)
            {
                sb.Append(System.Environment.NewLine);
                sb.Append(innerEx.Message);

                innerEx = innerEx.InnerException;
            }

            message = sb.ToString();
        }

        /// <summary>
        /// Collects the exception stack trace.
        /// </summary>
        /// <param name="e">The <see cref="Exception"/>.</param>
        /// <param name="sb">The <see cref="System.Text.StringBuilder"/>.</param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void CollectExceptionStackTrace(Exception e, System.Text.StringBuilder sb)
        {
            sb.Append(System.Environment.NewLine);
            sb.AppendLine(e.StackTrace);
        }
    }
}
