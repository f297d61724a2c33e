/*
 * Defines attributes that declare user settings options and settings categories on a class, both
 * drawing localized text through StringResourceAttribute. Options carry a Category string and
 * categories carry a Parent string. The predefined categories in this program fill these with the
 * ids of other categories, which links the entries into a tree.
 */
using System;
using Devart.Shell;
using System.ComponentModel;
using System.Windows;
using System.Resources;

namespace Devart.Shell
{
	/// <summary>
	/// AllowMultiple lets one class declare several options, each with its own option id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class UserSettingsOptionAttribute : StringResourceAttribute
	{
		string option;
		string description;
		string category;
		string obsoleteOptions;
		int order;


		/// <summary>
		/// The option id can only be set through this constructor; every other property is given as
		/// a named argument.
		/// </summary>
		public UserSettingsOptionAttribute(string option)
			: base()
		{
			Option = option;
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string Option
		{
			get { return option; }
			private set { option = value; }
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public string ObsoleteOptions
		{
			get { return obsoleteOptions; }
			set { obsoleteOptions = value; }
		}


		public int Order
		{
			get { return order; }
			set { order = value; }
		}
	}

	/// <summary>
	/// Subclasses such as GeneralUserSettingsCategory set all their values in their own
	/// constructors, so they can be applied without arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
		public class UserSettingsCategoryAttribute : StringResourceAttribute
	{
		private string id;
		private string parent;
		/// <summary>
		/// Stays 0 unless it is set, which is also the order used by the root General category.
		/// </summary>
		private int order;
		private string description;
		public UserSettingsCategoryAttribute(string id) : base()
		{
			Id = id;
		}

		/// <summary>
		/// Gets the id of the category.
		/// </summary>
		public string Id
		{
			get { return id; }
			private set { id = value; }
		}

		public string Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

	}
}
