/*
 * Splits a string into lines for the line-based find/replace base class. It does this by handing
 * the base class an enumerator that pulls one line at a time from a StringReader over the source.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace Devart.Shell.Common.FindReplace.Providers {
  public class StringByLinesProvider : TextByLinesProvider {

    public StringByLinesProvider(string source) 
      : base(new QuickProviderEnumerator(new StringReader(source)), null) { ;}

    class QuickProviderEnumerator : IEnumerator<string> {

      #region IEnumerator<string> Members
      private StringReader eq;
      private string current;

      public QuickProviderEnumerator(StringReader eq) {
        this.eq = eq;
      }

      public string Current {
        get { return this.current; }
      }

      #endregion

      #region IDisposable Members

      public void Dispose() {
        eq.Close();
      }

      #endregion

      #region IEnumerator Members
      object System.Collections.IEnumerator.Current {
        get { return ((IEnumerator<string>)this).Current; }
      }

      /// <summary>
      /// ReadLine returns null after the last line, so MoveNext reports false there. Line breaks
      /// are stripped, and a trailing break does not add an empty final line.
      /// </summary>
      public bool MoveNext() {
        current = eq.ReadLine();
        return current != null;
      }

      public void Reset() {
        current = null;
      }
      #endregion
    }
  }
}
