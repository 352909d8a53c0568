/*
 * An error contract that pairs an application code and description with a library code and
 * description.
 */
namespace DraleLix.Common.EASComponents
{
    public interface IErrorObject
    {
        int ErrorCode { get; }
        int LibraryErrorCode { get; }
        string ErrorDescription { get; }
        string LibraryErrorDescription { get; }
    }
}
