using System;
using System.ComponentModel.Composition;

namespace Devart.Shell
{
	/// <summary>
	/// An attribute that contains information about a tool window.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class), MetadataAttribute]
	public class ToolWindowAttribute : System.ComponentModel.Composition.ExportAttribute
	{
		private string id;
		private int imageId;
		private Type resource;
		private string name;
		private string feature;
		private int style;

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindowAttribute"/> class. 
		/// </summary>
		public ToolWindowAttribute() : base(typeof(IToolWindowControl))
		{
		}

		/// <summary>
		/// Gets or sets the unique id of a tool window.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets or sets the image identifier of a tool window.
		/// </summary>
		/// <value>The image identifier.</value>
		public int ImageId
		{
			get { return imageId; }
			set { imageId = value; }
		}

		/// <summary>
		/// Gets or sets the resource type which contains the <see cref="Name"/> property text value.
		/// </summary>
		public Type Resource
		{
			get { return resource; }
			set { resource = value; }
		}

		/// <summary>
		/// Gets or sets the property name in the <see cref="Resource"/> type which contains the localized tool window text value.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        public string Feature
        {
            get { return feature; }
            set { feature = value; }
        }

		/// <summary>
		/// A plain int passed through as metadata; this class gives its values no meaning.
		/// </summary>
		public int Style
		{
			get { return style; }
			set { style = value; }
		}
	}

}
