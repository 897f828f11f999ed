/*
 * Git-specific tag details: canonical name, an annotated flag and the tag annotation.
 */
namespace IXVOTIA.SCM.Interface.Repo
{
    public interface IGitTag
    {
        string CanonicalName { get; }
        bool IsAnnotated { get; }
        IGitTagAnnotation TagAnnotation { get; }
    }
}
