/*
 * Turns Git and SVN log data into backend-neutral objects, and labels identities for display.
 * SCMIdentity pairs an identity string with an eSCMIdentityType flag set, and GetIdentifier
 * renders the two as one text. CommitLog has three constructors. One takes a Git2Sharp log entry,
 * one takes a SharpSvn log event, and one copies an existing CommitLog while replacing its change
 * list. Every constructor first chains to the parameterless one, which puts empty GitCommitLog and
 * SvnCommitLog placeholders in Git and Svn. That way the backend that did not produce the entry
 * still exposes a non-null, empty object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Settings;
using IXVOTIA.Git2Sharp;
using SharpSvn;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Client.APIs
{
    #region SCMIdentity

    public class SCMIdentity : ISCMIdentity
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly gets instances through Create
        /// or Clone; the type starts as None until it is set.
        /// </summary>
        internal SCMIdentity()
        {
            Type = eSCMIdentityType.None;
        }

        /// <summary>
        /// The value is a flag set; GetTypeStr gives fixed labels only for single values and for
        /// their combination with GIT or SVN.
        /// </summary>
        public eSCMIdentityType Type { get; set; }

        public string Identity { get; set; }

        /// <summary>
        /// Example: Identity "abc" with Type Head | GIT gives "id: abc | type: HEAD | GIT". A null
        /// Identity leaves the text after "id: " empty.
        /// </summary>
        public string GetIdentifier()
        {
            return string.Format("id: {0} | type: {1}", Identity, GetTypeStr());
        }

        private string GetTypeStr()
        {
            // The switch matches exact values only, so a combination such as Branch | Tag matches
            // no case and falls through to the generic join below.
            switch (Type)
            {
                case eSCMIdentityType.UnKnow:
                    {
                        return "UnKnow";
                    }
                case eSCMIdentityType.None:
                    {
                        return "None";
                    }
                case eSCMIdentityType.Head:
                    {
                        return "HEAD";
                    }
                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                    {
                        return "HEAD | GIT";
                    }
                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                    {
                        return "HEAD | SVN";
                    }
                case eSCMIdentityType.Working:
                    {
                        return "Working";
                    }
                case eSCMIdentityType.Base:
                    {
                        return "Base";
                    }
                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                    {
                        return "Base | GIT";
                    }
                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                    {
                        return "Base | SVN";
                    }
                case eSCMIdentityType.Previous:
                    {
                        return "Previous";
                    }
                case eSCMIdentityType.Previous | eSCMIdentityType.GIT:
                    {
                        return "Previous | GIT";
                    }
                case eSCMIdentityType.Previous | eSCMIdentityType.SVN:
                    {
                        return "Previous | SVN";
                    }
                case eSCMIdentityType.Committed:
                    {
                        return "Committed";
                    }
                case eSCMIdentityType.Committed | eSCMIdentityType.GIT:
                    {
                        return "Committed | GIT";
                    }
                case eSCMIdentityType.Committed | eSCMIdentityType.SVN:
                    {
                        return "Committed | SVN";
                    }
                case eSCMIdentityType.One:
                    {
                        return "One";
                    }
                case eSCMIdentityType.One | eSCMIdentityType.GIT:
                    {
                        return "One | GIT";
                    }
                case eSCMIdentityType.One | eSCMIdentityType.SVN:
                    {
                        return "One | SVN";
                    }
                case eSCMIdentityType.Zero:
                    {
                        return "Zero";
                    }
                case eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                    {
                        return "Zero | GIT";
                    }
                case eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                    {
                        return "Zero | SVN";
                    }
                case eSCMIdentityType.Revision:
                    {
                        return "Revision";
                    }
                case eSCMIdentityType.Revision | eSCMIdentityType.GIT:
                    {
                        return "Revision | GIT";
                    }
                case eSCMIdentityType.Revision | eSCMIdentityType.SVN:
                    {
                        return "Revision | SVN";
                    }
                case eSCMIdentityType.Branch:
                    {
                        return "Branch";
                    }
                case eSCMIdentityType.Branch | eSCMIdentityType.GIT:
                    {
                        return "Branch | GIT";
                    }
                case eSCMIdentityType.Branch | eSCMIdentityType.SVN:
                    {
                        return "Branch | SVN";
                    }
                case eSCMIdentityType.Tag:
                    {
                        return "Tag";
                    }
                case eSCMIdentityType.Tag | eSCMIdentityType.GIT:
                    {
                        return "Tag | GIT";
                    }
                case eSCMIdentityType.Tag | eSCMIdentityType.SVN:
                    {
                        return "Tag | SVN";
                    }
            }

            // The fallback walks every declared enum member, in ascending value order as returned
            // by Enum.GetValues, and collects the name of each member contained in Type. For
            // Branch | Tag this yields the two member names joined by " | ".
            var opts = new List<string>();
            foreach (var i in System.Enum.GetValues(typeof(eSCMIdentityType)).Cast<eSCMIdentityType>())
            {
                // HasFlag returns true for a member whose value is zero, whatever Type holds.
                // Composite members match when all of their bits are set, so one set bit can add
                // several names.
                if (Type.HasFlag(i))
                {
                    opts.Add(i.ToString());
                }
            }

            // If no member matches, the result is an empty string.
            return string.Join(" | ", opts);
        }

        public override string ToString()
        {
            return GetIdentifier();
        }

        /// <summary>
        /// Only Identity and Type are copied into a new SCMIdentity, so id must not be null. Later
        /// changes to the clone do not touch the source object.
        /// </summary>
        public static ISCMIdentity Clone(ISCMIdentity id)
        {
            return new SCMIdentity
            {
                Identity = id.Identity,
                Type = id.Type
            };
        }

        /// <summary>
        /// With no arguments this gives a null Identity and type None, the same state the internal
        /// constructor produces.
        /// </summary>
        public static ISCMIdentity Create(string identity = null, eSCMIdentityType type = eSCMIdentityType.None)
        {
            return new SCMIdentity
            {
                Identity = identity,
                Type = type
            };
        }
    }
    #endregion

    #region CommitLog

    /// <summary>
    /// Immutable outside the class: every setter is private. The fields shared by both backends
    /// live directly on the class, and backend-specific data sits behind Git or Svn.
    /// </summary>
    public class CommitLog : ICommitLog
    {
        /// <summary>
        /// Holds the Git-only parts of a commit: the signatures and the parent hashes.
        /// </summary>
        private class GitCommitLog : IGitCommitLog
        {
            public ISignature Author
            {
                get;
                set;
            }

            public ISignature Committer
            {
                get;
                set;
            }

            public IEnumerable<string> ParentsHash
            {
                get;
                set;
            }

            /// <summary>
            /// Used as the empty placeholder, in which Author, Committer and ParentsHash all stay
            /// null.
            /// </summary>
            internal GitCommitLog()
            {
            }

            internal GitCommitLog(Git2Sharp.Interface.IGit2LogInfo git2Log)
            {
                if (git2Log == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Log));
                }

                Author = Signature.CreateGitSignature(git2Log.SignatureAuthor);
                Committer = Signature.CreateGitSignature(git2Log.SignatureCommitter);
                // ToArray takes a snapshot of the parent hashes, so the result does not depend on
                // the lifetime of the source sequence.
                ParentsHash = git2Log.ParentsHash.ToArray();
            }
        }

        /// <summary>
        /// Holds the SVN-only merge-tracking details copied from a SharpSvn log event.
        /// </summary>
        private class SvnCommitLog : ISvnCommitLog
        {
            public bool HasChildren
            {
                get;
                set;
            }

            public Uri LogOrigin
            {
                get;
                set;
            }

            public int MergeLogNestingLevel
            {
                get;
                set;
            }

            public bool SubtractiveMerge
            {
                get;
                set;
            }

            public bool NotInheritable
            {
                get;
                set;
            }

            internal SvnCommitLog()
            {
            }

            /// <summary>
            /// Copies the five fields straight from the event arguments; a null event throws
            /// ArgumentNullException.
            /// </summary>
            internal SvnCommitLog(SvnLogEventArgs logArgs)
            {
                if (logArgs == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => logArgs));
                }

                HasChildren = logArgs.HasChildren;
                LogOrigin = logArgs.LogOrigin;
                MergeLogNestingLevel = logArgs.MergeLogNestingLevel;
                SubtractiveMerge = logArgs.SubtractiveMerge;
                NotInheritable = logArgs.NotInheritable;
            }
        }

        /// <summary>
        /// Never null once constructed, because this() assigns a placeholder before any other
        /// constructor body runs.
        /// </summary>
        public IGitCommitLog Git
        {
            get;
            private set;
        }

        public ISvnCommitLog Svn
        {
            get;
            private set;
        }

        public DateTime DateTime
        {
            get;
            private set;
        }

        public string Author
        {
            get;
            private set;
        }

        /// <summary>
        /// Computed on every read from DateTime, so it always matches the stored timestamp.
        /// </summary>
        public string Date
        {
            get { return DateTimeUtility.GetLocalUtcTime(DateTime); }
        }

        public string Revision
        {
            get;
            private set;
        }

        public string Message
        {
            get;
            private set;
        }

        public IReadOnlyCollection<IFileSystemEntry> Changes
        {
            get;
            private set;
        }

        /// <summary>
        /// Creating both placeholders here lets every other constructor overwrite only the side it
        /// knows about.
        /// </summary>
        internal CommitLog()
        {
            Git = new GitCommitLog();
            Svn = new SvnCommitLog();
        }

        internal CommitLog(Git2Sharp.Interface.IGit2LogInfo git2Log, IEnumerable<IFileSystemEntry> changes)
            : this()
        {
            if (git2Log == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Log));
            }

            // The Git commit time is taken in UTC from the committer date, not from the author
            // date.
            DateTime = git2Log.CommiterUTCDate;
            // A null or whitespace-only author becomes string.Empty, so readers of Git entries
            // never see null here.
            Author = string.IsNullOrWhiteSpace(git2Log.Author) ? string.Empty : git2Log.Author;
            Revision = git2Log.HashCode;
            // The message is trimmed, so leading and trailing blank lines do not survive; a blank
            // message becomes string.Empty.
            Message = string.IsNullOrWhiteSpace(git2Log.CommitMessage) ? string.Empty : git2Log.CommitMessage.Trim();

            Git = new GitCommitLog(git2Log);

            // When changes is null, Changes stays null rather than becoming an empty collection.
            // Otherwise ToArray copies the sequence into a fixed array.
            if (changes != null)
            {
                Changes = changes.ToArray();
            }
        }

        /// <summary>
        /// Like the Git constructor, this one chains to this(), so Git keeps its empty placeholder
        /// for Svn entries, while Svn is set below.
        /// </summary>
        internal CommitLog(SvnLogEventArgs logArgs, IEnumerable<IFileSystemEntry> changes)
            : this()
        {
            if (logArgs == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => logArgs));
            }

            DateTime = logArgs.Time;
            // Author is taken from the SVN event as given, without the empty-string substitution
            // the Git constructor applies.
            Author = logArgs.Author;
            // The SVN revision number is stored as its decimal text, so Revision is a string for
            // both backends.
            Revision = logArgs.Revision.ToString();
            Message = string.IsNullOrWhiteSpace(logArgs.LogMessage) ? string.Empty : logArgs.LogMessage.Trim();
            Svn = new SvnCommitLog(logArgs);

            if (changes != null)
            {
                Changes = changes.ToArray();
            }
        }

        /// <summary>
        /// The only public constructor. It keeps the metadata of an existing log and swaps in a new
        /// change list.
        /// </summary>
        public CommitLog(CommitLog log, IReadOnlyCollection<IFileSystemEntry> changes)
            : this()
        {
            if (log == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => log));
            }

            DateTime = log.DateTime;
            Author = log.Author;
            Revision = log.Revision;
            Message = log.Message;
            // The given collection is stored as it is, not copied, and a null argument leaves
            // Changes null.
            Changes = changes;
            // Git and Svn are shared with the source log rather than cloned; this replaces the
            // placeholders that this() created.
            Git = log.Git;
            Svn = log.Svn;
        }
    }
    #endregion
}
