using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// An attribute that marks a class as a shortcut scheme.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	[MetadataAttribute]
	public class ShortcutSchemeAttribute : ExportAttribute
	{
		private string id;
		private int order;
		private string name;
		private Type resource;
		private string feature;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShortcutSchemeAttribute"/> class.
		/// </summary>
		/// <param name="id">THe id of the new shortcut scheme.</param>
		public ShortcutSchemeAttribute(string id)
			: base(typeof(IShortcutSchemeComponent))
		{
			Id = id;
		}

		/// <summary>
		/// Gets the id of the shortcut scheme.
		/// </summary>
		public string Id
		{
			get { return id; }
			private set { id = value; }
		}

		/// <summary>
		/// Gets or sets the order in which all schemes are output to the user.
		/// </summary>
		public int Order
		{
			get { return order; }
			set {order = value;}
		}


		/// <summary>
		/// Gets or sets the localized name of the scheme.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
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
