using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// This attribute marks class as a user settings options provider.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[MetadataAttribute]
	public class UserSettingsProviderAttribute : ExportAttribute
	{
		private string feature;

		public UserSettingsProviderAttribute()
			: base(typeof(IUserSettings))
		{
		}

		public string Feature
		{
			get { return feature; }
			set { feature = value; }
		}
	}
}
