/*
 * Wraps an assembly in extended info, or opens the first embedded resource whose name ends with a
 * given text.
 */
using System;
using System.Reflection;
using System.IO;
namespace Devart.Shell.Common.Utils {
	public static class AssemblyUtils {
		public static ExtendedAssemblyInfo GetInfo(this Assembly asm) {
			return new ExtendedAssemblyInfo(asm);
		}
		public static Stream FindResource(Assembly asm, string name) {
			foreach(string fname in asm.GetManifestResourceNames()) {
				// Case-sensitive suffix test; the first match wins, and no match gives null.
				if (fname.EndsWith(name, StringComparison.InvariantCulture)) 
					return asm.GetManifestResourceStream(fname);
			}
			return null;
		}
	}
}
