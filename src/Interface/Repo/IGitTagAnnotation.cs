/*
 * Git tag annotation: name, message and an ISignature tagger, all read-only.
 */
namespace IXVOTIA.SCM.Interface.Repo
{
    public interface IGitTagAnnotation
    {
        string Name { get; }
        string Message { get; }
        ISignature Tagger { get; }
    }
}
