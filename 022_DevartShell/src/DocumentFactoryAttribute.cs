using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// Marks a <see cref="IDocumentFactory"/> implementor as a document factory.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class)]
	public class DocumentFactoryAttribute : ExportAttribute
	{
		private string id;
		private string feature;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentFactoryAttribute"/> class.
		/// </summary>
		/// <param name="id">The id of the new document factory.</param>
		public DocumentFactoryAttribute(string id) : base(typeof(IDocumentFactory))
		{
			Id = id;
		}

		/// <summary>
		/// Gets the Id of the document factory.
		/// </summary>
		public string Id
		{
			get { return id; }
			private set { id = value; }
		}

		/// <summary>
		/// Gets or sets the feature to which a document factory is related.
		/// </summary>
		public string Feature
		{
			get { return feature; }
			set { feature = value; }
		}
	}

	/// <summary>
	/// Contains more advanced document factory settings compared to <see cref="DocumentFactoryAttribute"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DocumentFactoryExtensionAttribute : Attribute
	{
		private string extension;
		private int order;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentFactoryExtensionAttribute"/> class.
		/// </summary>
		public DocumentFactoryExtensionAttribute() : base()
		{
		}

		/// <summary>
		/// Gets or sets the extension of a document that is handled by a document factory.
		/// </summary>
		public string Extension
		{
			get { return extension; }
			set { extension = value; }
		}

		/// <summary>
		/// Gets or sets the order in the list of document type filters when opening or saving file.
		/// </summary>
		public int Order
		{
			get { return order; }
			set { order = value; }
		}
	}

	/// <summary>
	/// Contains document factory filter settings to be shown in file open or save dialogs.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DocumentFactoryFilterAttribute : StringResourceAttribute
	{
		private int order;
		private FilterUsages usage;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentFactoryFilterAttribute"/> class.
		/// </summary>
		public DocumentFactoryFilterAttribute() : base()
		{
		}

		/// <summary>
		/// Gets or sets the order in which filters displayed in file open or save dialogs.
		/// </summary>
		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		/// <summary>
		/// Gets or sets the usage of a filter.
		/// </summary>
		public FilterUsages Usage
		{
			get { return usage; }
			set { usage = value; }
		}
	}
}
