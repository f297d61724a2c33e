/*
 * Throws MdfStructureException, with an optional message and inner exception, when a structural
 * condition is false. Because of Conditional("MDFDEBUG"), calls and their argument evaluation are
 * omitted unless MDFDEBUG is defined where the caller is compiled.
 */
using System;
using System.Diagnostics;
using Devart.SqlBackupReader;

namespace StructureChecks
{
  internal static class StructureAssert
  {
    [Conditional("MDFDEBUG")]
    public static void Require(bool condition, string message, Exception innerException)
    {
      if (!condition)
        throw new MdfStructureException(message, innerException);
    }

    [Conditional("MDFDEBUG")]
    public static void Require(bool condition, string message)
    {
      if (!condition)
        throw new MdfStructureException(message);
    }

    [Conditional("MDFDEBUG")]
    public static void Require(bool condition)
    {
      if (!condition)
        throw new MdfStructureException();
    }
  }
}
