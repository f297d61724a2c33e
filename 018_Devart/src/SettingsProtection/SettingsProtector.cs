/*
 * Snapshots the SqlStudio user settings by exporting them to a byte array on Save, and restores
 * them by importing that array on Rollback. Rollback before any Save does nothing; each Save
 * replaces the earlier snapshot, and Rollback keeps it, so it can be applied again.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Devart.SytaTor.Integration.Interfaces;
using Microsoft.SqlServer.Management.UserSettings;

namespace SettingsProtection
{
	internal class SettingsProtector : ISSMSSettingsProtector
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save()
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				Settings<SqlStudio>.Export(memoryStream);
				this.savedSettings = memoryStream.ToArray();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Rollback()
		{
			if (this.savedSettings == null)
			{
				return;
			}
			using (MemoryStream memoryStream = new MemoryStream(this.savedSettings))
			{
				Settings<SqlStudio>.Import(memoryStream);
			}
		}

		private byte[] savedSettings;
	}
}
