/*
 * Offers handlers a read-only list of repository targets and lets them pick one as CheckoutTarget.
 * The pick is accepted only if it is among RepoTargets, so the list has to be assigned before a
 * choice can stick.
 */
using IXVOTIA.Environment.Extension.Interface;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMRepoChooseCheckoutTargetEventArgs : SCMRepoEventArgs, ISCMRepoChooseCheckoutTargetEventArgs
    {
        #region Property

        public IReadOnlyCollection<IRepoTarget> RepoTargets
        {
            get;
            internal set;
        }

        private IRepoTarget checkoutTarget;

        /// <summary>
        /// The setter leaves the previous choice unchanged when the value is null or not in
        /// RepoTargets. If no targets were assigned it first puts an empty list in place, so every
        /// later assignment is ignored. Example: with targets {A, B}, setting B selects B, and then
        /// setting C keeps B.
        /// </summary>
        public IRepoTarget CheckoutTarget
        {
            get { return this.checkoutTarget; }
            set
            {
                if (this.RepoTargets == null)
                {
                    this.RepoTargets = new List<IRepoTarget>();
                }

                if (value == null || !this.RepoTargets.Contains(value))
                {
                    return;
                }

                this.checkoutTarget = value;
            }
        }

        #endregion Property

        #region Constructor

        internal SCMRepoChooseCheckoutTargetEventArgs()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Forwards the interface Cancel to the inherited Cancel member so both views share one
        /// flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }
    }
}
