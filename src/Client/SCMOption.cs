/*
 * Holds the settings for a source-control operation (workspace, force flag, optional debug-message
 * switch) and four events for its outcome. Each public event stores its handlers in a protected
 * backing field through EventDelegate, so derived classes can raise them directly. The matching
 * Delegate properties return those combined handler lists to callers.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using System;

namespace IXVOTIA.SCM.Client
{
    public abstract class SCMOption : ISCMOption
    {
        protected event EventHandler<ISCMUserCanceledEventArgs> __UserCanceled;

        protected event EventHandler<ISCMDebugEventArgs> __Debug;

        protected event EventHandler<ISCMFailEventArgs> __Error;

        protected event EventHandler __Complete;

        /// <summary>
        /// Being internal, this constructor lets only this assembly (or its friend assemblies)
        /// derive concrete options.
        /// </summary>
        internal SCMOption()
        {
            IsForce = false;
            // Workspace starts as an empty string rather than null.
            Workspace = string.Empty;
        }

        public string Workspace { get; set; }

        public bool IsForce { get; set; }

        /// <summary>
        /// Nullable, so null is a third state distinct from true and false.
        /// </summary>
        public bool? ShowDebugMsg { get; set; }

        public event EventHandler<ISCMUserCanceledEventArgs> UserCanceled
        {
            add { EventDelegate.AddDelegate(ref __UserCanceled, value); }
            remove { EventDelegate.RemoveDelegate(ref __UserCanceled, value); }
        }

        public event EventHandler<ISCMDebugEventArgs> Debug
        {
            add { EventDelegate.AddDelegate(ref __Debug, value); }
            remove { EventDelegate.RemoveDelegate(ref __Debug, value); }
        }

        /// <summary>
        /// The public name Fail is backed by the field __Error, so derived code raises failures
        /// through __Error.
        /// </summary>
        public event EventHandler<ISCMFailEventArgs> Fail
        {
            add { EventDelegate.AddDelegate(ref __Error, value); }
            remove { EventDelegate.RemoveDelegate(ref __Error, value); }
        }

        public event EventHandler Complete
        {
            add { EventDelegate.AddDelegate(ref __Complete, value); }
            remove { EventDelegate.RemoveDelegate(ref __Complete, value); }
        }

        /// <summary>
        /// Each backing field starts null, so these properties stay null until a handler is added.
        /// </summary>
        public Delegate UserCanceledDelegate { get { return __UserCanceled; } }

        public Delegate DebugDelegate { get { return __Debug; } }

        public Delegate FailDelegate { get { return __Error; } }

        public Delegate CompleteDelegate { get { return __Complete; } }
    }
}
