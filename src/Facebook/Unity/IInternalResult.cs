/*
 * Extends IResult internally with a callback ID string for matching responses.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
