/*
 * Holds the name, email and time of a Git signature, copied once from the library's signature info
 * by the factory. The private constructor and private setters make the factory the only way to
 * create one, and nothing in the class changes the values afterwards.
 */
using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Utility;
using SharpSvn;

namespace IXVOTIA.SCM.Settings
{
    internal sealed class Signature : ISignature
    {
        internal static Signature CreateGitSignature(IGit2SignatureInfo git2Signature)
        {
            if (git2Signature == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Signature));
            }

            return new Signature()
            {
                Name = git2Signature.Name,
                Email = git2Signature.Email,
                When = git2Signature.When
            };
        }

        private Signature() { }

        public string Name
        {
            get;
            private set;
        }

        public string Email
        {
            get;
            private set;
        }

        public DateTimeOffset When
        {
            get;
            private set;
        }
    }
}
