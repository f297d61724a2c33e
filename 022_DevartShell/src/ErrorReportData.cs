/*
 * Holds a caught exception, an integer place code and a Guid for the report, all set once in the
 * constructor and exposed through read-only properties.
 */
using System;


namespace Devart.Shell
{
  public class ErrorReportData
  {
    private readonly Exception exception;
    private readonly int exceptionPlace;
    private readonly Guid exceptionId;

    public ErrorReportData(Exception ex, int exceptionPlace, Guid exceptionId)
    {
      this.exception = ex;
      this.exceptionPlace = exceptionPlace;
      this.exceptionId = exceptionId;
    }
    
    public Exception Exception 
    { 
      get { return this.exception; } 
    }
    
    public int ExceptionPlace 
    { 
      get { return this.exceptionPlace; } 
    }

    public Guid ExceptionId
    {
      get { return this.exceptionId; }
    }
  }
}
