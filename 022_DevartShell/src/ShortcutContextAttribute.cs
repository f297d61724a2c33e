using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// An attribute that marks a class as a shortcut context.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[MetadataAttribute]
	public class ShortcutContextAttribute : ExportAttribute
	{
		string id;
		string name;
		string inherits;
		Type resource;
		string feature;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShortcutContextAttribute"/> class.
		/// </summary>
		public ShortcutContextAttribute()
			: base(typeof(IShortcutContextComponent))
		{
		}

		/// <summary>
		/// Gets or sets the id of the new shortcut context.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets or sets the localized name of the new shortcut context.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the id of the base shortcut context for this one.
		/// </summary>
		public string Inherits
		{
			get { return inherits; }
			set { inherits = value; }
		}

		public Type Resource
		{
			get { return resource; }
			set { resource = value; }
		}

		public string Feature
		{
			get { return feature; }
			set { feature = value; }
		}
	}

}
