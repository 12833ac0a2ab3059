/*
 * Exception raised when no valid return value exists; the message-only constructor appends a fixed
 * notice on a new line.
 */
using System;

namespace ToKMLConversion
{
  public class NonValidReturnException : ApplicationException {
    private const string NoValidReturnMessage = "\nThere is no valid return value available!";

    public NonValidReturnException()
    { }
    public NonValidReturnException(string msg)
    : base(msg + NoValidReturnMessage)
    { }
    /// <summary>
    /// Unlike the message-only constructor, this passes msg through without the appended notice.
    /// </summary>
    public NonValidReturnException(string msg, Exception inner)
    : base(msg, inner)
    { }
  }
}
