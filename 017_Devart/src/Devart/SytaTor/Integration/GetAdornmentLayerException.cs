using System;

namespace Devart.SytaTor.Integration
{
  /// <summary>Neither the host editor's adornment layer nor the highlighter's own could be got from a text view.</summary>
  public class GetAdornmentLayerException : Exception
  {
    public GetAdornmentLayerException(Exception hostLayerError, Exception ownLayerError)
      : base("The text view's adornment layer could not be got: " + ownLayerError.Message, hostLayerError)
    {
      OwnLayerError = ownLayerError;
    }

    public Exception OwnLayerError { get; }
  }
}
