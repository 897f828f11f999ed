/*
 * Picks the diff to produce from the pair of start and end identities in the option and hands the
 * work to one of five helpers. Before choosing, it checks that the reference name resolves and
 * that HEAD has a revision. Head, Base, Committed and Previous identities are written back into
 * the option as a concrete revision whose type is None|Zero|GIT, so the caller's option is changed
 * in place. Every failure is reported through option.FailDelegate and returns false. When no diff
 * is needed it returns true with sr left null.
 */
using System;
using System.IO;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.SCM.Client.APIs.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.VersionControl {
    internal partial class Git : SCMApi, IXVOTIA.SCM.Interface.IVersionControl
    {
        #region GetDiff

        /// <summary>
        /// 取得版本差異
        /// </summary>
        public bool GetDiff(ISCMDiffOption option, out StreamReader sr)
        {
            // The out parameter must be assigned on every path, so it is set first; each early
            // return and each "nothing to compare" result leaves it null.
            sr = null;

            // The accessor is built from the option for this call only, and the using block
            // disposes it on every return path, including the paths that go through the catch
            // below.
            using (IGit2Accessor current_accessor = this.CreateGit2Accessor(option))
            {
                /* 參考名稱無法辨識 */
                if (this.CheckIdentityType(current_accessor, option.ReferenceName) == false)
                {
                    // A reference name that does not resolve stops the call before HEAD is read.
                    // This check and the HEAD check below sit outside the try, so exceptions they
                    // raise are not turned into a FailDelegate call.
                    EventDelegate.NotifyEventHander(option.FailDelegate,
                        this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.ReferenceName.GetIdentifier())), null);

                    return false;
                }

                /* 工作副本沒有提交過 */
                if (string.IsNullOrEmpty(current_accessor.Reference.Head.Revision) == true)
                {
                    // An empty HEAD revision means the working tree has no commits. Every branch
                    // below may read Head.Revision as a concrete revision, so the call stops here
                    // with error code 200.
                    EventDelegate.NotifyEventHander(option.FailDelegate,
                        this.Client, new SCMFailEventArgs(200, "No commits in the GIT working tree."), null);

                    return false;
                }

                // Only the dispatch is wrapped, so exceptions thrown by the diff helpers or by
                // GetPreviousRevision are reported as GIT_OPERATION_FAIL.
                try
                {
                    // Cases match exact enum values, including specific flag combinations. A
                    // combination that is not listed falls to the default of its switch rather
                    // than to a case sharing one of its flags.
                    switch (option.EndIdentity.Type)
                    {
                        /* 處理沒有指定結束版本，或是希望比較全部 */
                        case eSCMIdentityType.None:

                            // With no end identity, the start identity alone decides between a
                            // working-copy diff and a single-revision diff.
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    // Neither side is specified, so there is nothing to compare;
                                    // this returns success with sr still null.
                                    return true;
                                case eSCMIdentityType.Working:
                                    // Clearing the identity makes the start refer to the working
                                    // copy, not to any revision.
                                    option.StartIdentity.Identity = null;

                                    return this.GetWorkingCopyDiff(option, current_accessor, out sr);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    // HEAD is resolved to its revision and retyped as
                                    // None|Zero|GIT, the form used for every resolved revision in
                                    // this method. The caller sees the rewritten identity after
                                    // return.
                                    option.StartIdentity.Identity = current_accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                                    return this.GetRevisionDiff(option, current_accessor, out sr);
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                // These are concrete revisions, branches and tags, including the
                                // None|Zero|GIT form this method writes itself. They must resolve
                                // before a diff is attempted.
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    if (this.CheckIdentityType(current_accessor, option.StartIdentity) == false)
                                    {
                                        EventDelegate.NotifyEventHander(option.FailDelegate,
                                            this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.StartIdentity.GetIdentifier())), null);

                                        return false;
                                    }

                                    return this.GetRevisionDiff(option, current_accessor, out sr);
                                // Types not listed for this end are rejected as invalid. For
                                // example, a Previous start with a None end reaches this point,
                                // because Previous is only handled once an end identity exists.
                                default:
                                    EventDelegate.NotifyEventHander(option.FailDelegate,
                                        this.Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE, string.Format("Specify an invalid identifiers for start identity ({0}) and end identity ({1}).",
                                        option.StartIdentity.GetIdentifier(), option.EndIdentity.GetIdentifier())), null);

                                    return false;
                            }
                        /* 比較工作副本差異 */
                        case eSCMIdentityType.Working:

                            // The end is the working copy, so the start determines what the
                            // working copy is compared with.
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    // Comparing the working copy with itself is treated as
                                    // success, with no reader produced.
                                    return true;
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    // A HEAD-like start with a working end takes the same path as
                                    // a working start with no end: a working-copy diff with a null
                                    // identity.
                                    option.StartIdentity.Identity = null;

                                    return this.GetWorkingCopyDiff(option, current_accessor, out sr);
                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    string revision;

                                    // Previous here means the revision before HEAD. If
                                    // GetPreviousRevision fails, this returns false without
                                    // raising FailDelegate itself.
                                    if (this.GetPreviousRevision(current_accessor, current_accessor.Reference.Head.Revision, out revision) == false)
                                    {
                                        return false;
                                    }

                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                                    // The resolved parent revision is now the start, and it is
                                    // compared against the working copy.
                                    return this.GetDiffBetweenRevisionAndWorkingCopy(option, current_accessor, out sr);
                                // Unlike the no-end case, a None start here is not a "nothing to
                                // compare" result. It is checked with CheckIdentityType like a
                                // revision and, if it passes, compared against the working copy.
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    if (this.CheckIdentityType(current_accessor, option.StartIdentity) == false)
                                    {
                                        EventDelegate.NotifyEventHander(option.FailDelegate,
                                            this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.StartIdentity.GetIdentifier())), null);

                                        return false;
                                    }

                                    return this.GetDiffBetweenRevisionAndWorkingCopy(option, current_accessor, out sr);
                                // Types not listed for a working end are rejected as invalid
                                // identity types.
                                default:
                                    EventDelegate.NotifyEventHander(option.FailDelegate,
                                        this.Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE, string.Format("Specify an invalid identifiers for start identity ({0}) and end identity ({1}).",
                                        option.StartIdentity.GetIdentifier(), option.EndIdentity.GetIdentifier())), null);

                                    return false;
                            }
                        /* 處理結束版本是基底版本 */
                        case eSCMIdentityType.Head:
                        case eSCMIdentityType.Base:
                        case eSCMIdentityType.Committed:
                        case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                            // The end is fixed to HEAD's revision before the start is examined, so
                            // every start case below sees a concrete end. The rewrite remains even
                            // if a later case fails.
                            option.EndIdentity.Identity = current_accessor.Reference.Head.Revision;
                            option.EndIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;

                                    // A working-copy start with a revision end uses
                                    // GetDiffBetweenWorkingDirAndRevision. This is a different
                                    // helper from the one used when the end is the working copy.
                                    return this.GetDiffBetweenWorkingDirAndRevision(option, current_accessor, out sr);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    // The start is rewritten to HEAD as well, so both identities
                                    // are set to the same revision.
                                    option.StartIdentity.Identity = current_accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                                    // Start and end are the same HEAD revision, so no diff is
                                    // produced and sr stays null.
                                    return true;
                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    string revision;

                                    // Previous resolves to the revision before HEAD, which is also
                                    // the end here, giving the change introduced by the HEAD
                                    // commit.
                                    if (this.GetPreviousRevision(current_accessor, current_accessor.Reference.Head.Revision, out revision) == false)
                                    {
                                        return false;
                                    }

                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                                    // Whenever the end is a concrete revision, two revisions are
                                    // compared with GetRevisionsDiff. When the end is None,
                                    // GetRevisionDiff is called instead.
                                    return this.GetRevisionsDiff(option, current_accessor, out sr);
                                // A None start is validated and then diffed against HEAD, like any
                                // named revision.
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    if (this.CheckIdentityType(current_accessor, option.StartIdentity) == false)
                                    {
                                        EventDelegate.NotifyEventHander(option.FailDelegate,
                                            this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.StartIdentity.GetIdentifier())), null);

                                        return false;
                                    }

                                    return this.GetRevisionsDiff(option, current_accessor, out sr);
                                // This default reports GIT_IDENTIFIER_NOT_FOUND, whereas the
                                // defaults under the None and Working ends report
                                // INVALID_IDENTITY_TYPE.
                                default:
                                    EventDelegate.NotifyEventHander(option.FailDelegate,
                                        this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                        option.StartIdentity.GetIdentifier())), null);

                                    return false;
                            }
                        /* 處理結束版本是指定的版本、分支或標籤 */
                        case eSCMIdentityType.Revision:
                        case eSCMIdentityType.Branch:
                        case eSCMIdentityType.Tag:
                        case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                        case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:

                            // The named end must resolve first; if it does not, the start identity
                            // is never examined.
                            if (this.CheckIdentityType(current_accessor, option.EndIdentity) == false)
                            {
                                EventDelegate.NotifyEventHander(option.FailDelegate,
                                    this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.EndIdentity.GetIdentifier())), null);

                                return false;
                            }

                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;

                                    return this.GetDiffBetweenWorkingDirAndRevision(option, current_accessor, out sr);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    // A HEAD-like start is pinned to HEAD's revision and compared
                                    // against the named end.
                                    option.StartIdentity.Identity = current_accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                                    return this.GetRevisionsDiff(option, current_accessor, out sr);
                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    string revision;

                                    // Previous is taken relative to the end identity's Identity
                                    // value as given, not relative to HEAD. A Tag end therefore
                                    // yields the revision before that tag.
                                    if (this.GetPreviousRevision(current_accessor, option.EndIdentity.Identity, out revision) == false)
                                    {
                                        return false;
                                    }

                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                                    return this.GetRevisionsDiff(option, current_accessor, out sr);
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    // Named starts are validated separately from the end, so each
                                    // side can produce its own "not found" notification.
                                    if (this.CheckIdentityType(current_accessor, option.StartIdentity) == false)
                                    {
                                        EventDelegate.NotifyEventHander(option.FailDelegate,
                                            this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.StartIdentity.GetIdentifier())), null);

                                        return false;
                                    }

                                    return this.GetRevisionsDiff(option, current_accessor, out sr);
                                // Unlisted start types against a named end are reported as an
                                // unknown identifier.
                                default:
                                    EventDelegate.NotifyEventHander(option.FailDelegate,
                                        this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                        option.StartIdentity.GetIdentifier())), null);

                                    return false;
                            }
                        // End types that are not listed, such as Previous, land here. The message
                        // is formatted with the start identity's identifier.
                        default:
                            EventDelegate.NotifyEventHander(option.FailDelegate,
                                this.Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.StartIdentity.GetIdentifier())), null);

                            return false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception raised while producing the diff becomes a GIT_OPERATION_FAIL
                    // notification carrying the exception message, and the call returns false.
                    EventDelegate.NotifyEventHander(option.FailDelegate,
                        this.Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, e.Message), null);

                    return false;
                }
            }
        }

        #endregion
    }
}
