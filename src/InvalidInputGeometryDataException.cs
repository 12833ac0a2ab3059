using System;

namespace ToKMLConversion
{
  /// <summary>
  /// Exception when invalid geometry data is delivered to a polygon processing function.
  /// </summary>
  public class InvalidInputGeometryDataException : ApplicationException
  {
    /// <summary>
    /// Exception when invalid geometry data is delivered to a polygon processing function
    /// </summary>
    public InvalidInputGeometryDataException()
    { 
    }
    /// <summary>
    /// Passes msg through unchanged; unlike NonValidReturnException, no fixed note is appended.
    /// </summary>
    public InvalidInputGeometryDataException(string msg) : base(msg)
    { 
    }
    /// <summary>
    /// Keeps the causing exception available as InnerException.
    /// </summary>
    public InvalidInputGeometryDataException(string msg, Exception inner) : 
      base(msg, inner)
    { 
    }
  }
}
