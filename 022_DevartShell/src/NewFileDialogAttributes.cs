using System;
using Devart.Shell;

namespace Devart.Shell
{
    /// <summary>
    /// Describes a category under which items of NewFileDialog should be grouped.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NewFileDialogCategoryAttribute : StringResourceAttribute
    {
        string id;
        int order;
        string description;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewFileDialogCategoryAttribute"/> class.
        /// </summary>
        /// <param name="id">Id of the category.</param>
        public NewFileDialogCategoryAttribute(string id)
            : base()
        {
            Id = id;
        }

        /// <summary>
        /// Gets the Id of the category.
        /// </summary>
        public string Id
        {
            get { return id; }
            private set { id = value; }
        }

        /// <summary>
        /// Gets or sets the order of categories inside the dialog.
        /// </summary>
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}
	}

    /// <summary>
    /// Describes an item shown in the NewFileDialog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class NewFileDialogItemAttribute : StringResourceAttribute
    {
        string feature;
        int order;
        string category;
        string description;
        string iconLarge;
        string iconSmall;
        string initialView;
        string namePattern;
        Type namePatternResource;
        string extensionPattern;

        /// <summary>
        /// Gets or sets the Feature the item is associated with.
        /// </summary>
        public string Feature
        {
            get { return feature; }
            set { feature = value; }
        }

        /// <summary>
        /// Gets or sets the order of the item inside the dialog.
        /// </summary>
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Gets or sets the Id of the category that contains the item.
        /// </summary>
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// Gets or sets the item description.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the large icon of the item.
        /// </summary>
        public string IconLarge
        {
            get { return iconLarge; }
            set { iconLarge = value; }
        }

        /// <summary>
        /// Gets or sets the small icon of the item.
        /// </summary>
        public string IconSmall
        {
            get { return iconSmall; }
            set { iconSmall = value; }
        }

        /// <summary>
        /// Gets or sets the initial view Uri.
        /// </summary>
        public string InitialView
        {
            get { return initialView; }
            set { initialView = value; }
        }

        /// <summary>
        /// Gets or sets the naming pattern for the new documents.
        /// </summary>
        public string NamePattern
        {
            get { return namePattern; }
            set { namePattern = value; }
        }

        /// <summary>
        /// Gets or sets the naming pattern resource.
        /// </summary>
        public Type NamePatternResource
        {
            get
            {
                return namePatternResource;
            }
            set
            {
                namePatternResource = value;
            }
        }

        /// <summary>
        /// Gets or sets the file name extension pattern for the new documents.
        /// </summary>
        public string ExtensionPattern
        {
            get { return extensionPattern; }
            set { extensionPattern = value; }
        }
    }
}
