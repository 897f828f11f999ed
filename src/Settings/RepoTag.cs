/*
 * Builds read-only tag snapshots for Git and Subversion, taking the repository's URL and type and
 * adding a per-system detail object. Git tags copy the name and target commit, and a nested GitTag
 * holds the canonical name, annotation flag and annotation data. Subversion tags come from one of
 * three sources. A list node is first resolved to full info through a client. The info can also be
 * used directly. An SvnIdentity sets type, server type and URL explicitly and leaves both detail
 * objects null.
 */
using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Client.APIs.VersionControl;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Svn.Extensions;
using SharpSvn;

namespace IXVOTIA.SCM.Settings
{
    internal sealed class RepoTag : RepoBase, IRepoTag
    {
        internal static RepoTag CreateGitTag(IRepo repo, IGit2TagInfo git2Tag)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }
            if (git2Tag == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Tag));
            }

            // Revision holds the commit SHA here, so one string field carries either a Git SHA or
            // a Subversion revision number.
            return new RepoTag(repo)
            {
                Name = git2Tag.Name,
                Revision = git2Tag.CommitSha,

                Git = new GitTag(git2Tag)
            };
        }

        internal static RepoTag CreateSvnTag(SvnClient client, IRepoBase repo, SvnListEventArgs tagNode)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }
            if (tagNode == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => tagNode));
            }

            SvnInfoEventArgs tagInfo;

            // The list node alone lacks the revision, so the tag's info is fetched first; a failed
            // query throws SvnGetInfoFailException.
            if (!client.GetInfo(tagNode.Uri, out tagInfo))
            {
                throw new SvnGetInfoFailException();
            }

            return CreateSvnTag(repo, tagInfo);
        }

        internal static RepoTag CreateSvnTag(IRepoBase repo, SvnInfoEventArgs tagInfo)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }
            if (tagInfo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => tagInfo));
            }

            // Unlike Subversion branches, the URL stays the repository's URL and the tag's own URL
            // is kept only in SvnTag.TagURL; Name is the info's Path.
            return new RepoTag(repo)
            {
                Name = tagInfo.Path,
                Revision = tagInfo.Revision.ToString(),

                Svn = new SvnTag(tagInfo)
            };
        }

        internal static RepoTag CreateSvnTag(IRepo repo, SvnIdentity identity)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }
            if (identity == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => identity));
            }

            // This overload sets neither Svn nor Git, so both stay null. Type and server type are
            // forced to Subversion whatever the passed repository's type was. URL is replaced by
            // the identity's URI.
            return new RepoTag(repo)
            {
                Name = identity.Info.Path,
                Revision = identity.Revision.ToString(),
                RepoType = eRepositoryType.Svn,
                ServerType = eServerType.SVN,
                URL = identity.Uri.AbsoluteUri
            };
        }

        /// <summary>
        /// The base constructor copies the repository's URL and type, which the factories may then
        /// overwrite.
        /// </summary>
        private RepoTag(IRepoBase repo)
            : base(repo.URL, repo.RepoType)
        {
        }

        public IGitTag Git
        {
            get;
            private set;
        }

        public ISvnTag Svn
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Revision
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return this.Name + " | " + RepoType.ToString();
        }

        private class GitTag : IGitTag
        {
            public string CanonicalName
            {
                get;
                private set;
            }

            public bool IsAnnotated
            {
                get;
                private set;
            }

            public IGitTagAnnotation TagAnnotation
            {
                get;
                private set;
            }

            internal GitTag(IGit2TagInfo git2Tag)
            {
                if (git2Tag == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Tag));
                }

                this.CanonicalName = git2Tag.CanonicalName;
                this.IsAnnotated = git2Tag.IsAnnotated;
                // A GitTagAnnotation is created for every tag, annotated or not, so a non-null
                // TagAnnotation does not by itself mean the tag is annotated.
                this.TagAnnotation = new GitTagAnnotation(git2Tag);
            }

            private class GitTagAnnotation : IGitTagAnnotation
            {
                public string Name
                {
                    get;
                    private set;
                }

                public string Message
                {
                    get;
                    private set;
                }

                public ISignature Tagger
                {
                    get;
                    private set;
                }

                internal GitTagAnnotation(IGit2TagInfo git2Tag)
                {
                    this.Name = git2Tag.Name;
                    this.Message = git2Tag.Message;
                    // Tagger stays null when the library reports no tagger.
                    if (git2Tag.TagAnnotationTagger != null)
                    {
                        this.Tagger = Signature.CreateGitSignature(git2Tag.TagAnnotationTagger);
                    }
                }
            }
        }

        private class SvnTag : ISvnTag
        {
            public string TagURL
            {
                get;
                private set;
            }

            public ISCMIdentity CopyFrom
            {
                get;
                private set;
            }

            internal SvnTag(SvnInfoEventArgs svnTagInfo)
            {
                if (svnTagInfo == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => svnTagInfo));
                }

                this.TagURL = svnTagInfo.Uri.AbsoluteUri;
                // CopyFrom is a new SCMIdentity that takes nothing from the tag info.
                this.CopyFrom = new SCMIdentity();
            }
        }
    }
}
