/*
 * Exception for errors in the MDF structure. Every message is prefixed, so message "bad page"
 * becomes "Mdf sructure error." plus CRLF plus "bad page", while a null or empty message leaves
 * only the prefix.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.SqlBackupReader
{
	public class MdfStructureException: System.Exception
	{
        #region .ctor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MdfStructureException() : this(null, null) { }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MdfStructureException(string message) : this(message, null) { }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public MdfStructureException(string message, Exception innerException): base("Mdf sructure error." + (string.IsNullOrEmpty(message) ? "": "\r\n" + message), innerException) {
		}
		#endregion
	}
}
