using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// An attribute that marks a class as a shortcut scheme addon.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[MetadataAttribute]
	public class ShortcutSchemeAddonAttribute : ExportAttribute
	{
		private string id;
		private string feature;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShortcutSchemeAddonAttribute"/> class.
		/// </summary>
		/// <param name="parentScheme">THe id of the parent scheme.</param>
		public ShortcutSchemeAddonAttribute(string parentScheme = "Default")
			: base(typeof(IShortcutSchemeComponent))
		{
			Id = parentScheme;
		}

		/// <summary>
		/// Gets the id of the parent scheme.
		/// </summary>
		public string Id
		{
			get { return id; }
			private set { id = value; }
		}

		public string Feature
		{
			get { return feature; }
			set { feature = value; }
		}
	}

}
