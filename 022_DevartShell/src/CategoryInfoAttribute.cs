/*
 * Describes a category that a class declares through attributes: an id, an image id, a sort order,
 * a localized name and an optional description. Both texts are held as StringResourceAttribute
 * instances and resolved through GetValue only when Name or Description is read.
 */
using System;

namespace Devart.Shell
{
	/// <summary>
	/// AllowMultiple lets one class declare several categories, and Inherited passes them on to
	/// derived classes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class CategoryInfoAttribute : Attribute
	{
		private StringResourceAttribute nameAttr;
		private int imageId;
		private string id;
		private int sortOrder;
		private StringResourceAttribute descAttr;
		private bool overrideBaseDefinition;

		/// <summary>
		/// Shorter form that sets the sort order to 0.
		/// </summary>
		public CategoryInfoAttribute(string id, Type resourceClass, string resourceName, int imageId)
			: this(id, resourceClass, resourceName, imageId, 0)
		{
		}

		public CategoryInfoAttribute(string id, Type resourceClass, string resourceName, int imageId, int sortOrder)
		{
			this.id = id;
			this.imageId = imageId;
			this.sortOrder = sortOrder;
			this.nameAttr = new StringResourceAttribute(resourceClass, resourceName);
		}

		/// <summary>
		/// Both texts come from the same resource class, which is used once for the name key and
		/// once for the description key.
		/// </summary>
		public CategoryInfoAttribute(string id, Type resourceClass, string nameResource, string descResource, int imageId, int sortOrder)
			: this(id, resourceClass, nameResource, imageId, sortOrder)
		{
			this.descAttr = new StringResourceAttribute(resourceClass, descResource);
		}

		public string Id
		{
			get { return id; }
		}

		public int ImageId
		{
			get { return imageId; }
		}

		public string Name
		{
			get { return nameAttr == null ? null : nameAttr.GetValue(); }
		}

		public string Description
		{
			// Null when the attribute was built with a constructor that takes no description
			// resource, because descAttr is then never assigned.
			get { return descAttr == null ? null : descAttr.GetValue(); }
		}

		public int SortOrder
		{
			get { return sortOrder; }
		}

		/// <summary>
		/// No constructor sets this, so it stays false unless it is given as a named argument on
		/// the attribute.
		/// </summary>
		public bool OverrideBaseDefinition
		{
			get { return overrideBaseDefinition; }
			set { overrideBaseDefinition = value; }
		}
	}
}
