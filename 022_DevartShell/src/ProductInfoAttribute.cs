using System;
using Devart.Shell;
using System.IO;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about product.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ProductInfoAttribute : Attribute
	{
		#region Properties

		private string buildType;
		/// <summary>
		/// Gets or sets type of build, product was builded for.
		/// </summary>
		public string BuildType
		{
			get { return buildType; }
			set { buildType = value; }
		}

		/// <summary>
		/// Gets name of a company.
		/// </summary>
		public string CompanyName
		{
			// Always the same constant; ConfigFolderPath uses it as the folder directly under the
			// roaming application data folder.
			get { return "Devart"; }
		}

		private string ideSuffix;
		/// <summary>
		/// Gets or sets IDE code.
		/// </summary>
		public string IdeSuffix
		{
			get
			{
				return ideSuffix;
			}
			set
			{
				ideSuffix = value;
			}
		}

		private string productEdition;
		/// <summary>
		/// Gets or sets edition of the product. This value may be empty.
		/// </summary>
		public string ProductEdition
		{
			get
			{
				return productEdition;
			}
			set
			{
				productEdition = value;
			}
		}

		private string productName;
		/// <summary>
		/// Gets or sets name of the product.
		/// </summary>
		public string ProductName
		{
			get
			{
				return productName;
			}
			set
			{
				this.productName = value;
			}
		}

		private string productYear;
		/// <summary>
		/// Gets or sets year the product was done in.
		/// </summary>
		public string ProductYear
		{
			get
			{
				return productYear;
			}
			set
			{
				this.productYear = value;
			}
		}

		private string productPrefix;
		/// <summary>
		/// Gets or sets prefix of the product.
		/// </summary>
		public string ProductPrefix
		{
			get { return productPrefix; }
			set { productPrefix = value; }
		}

		/// <summary>
		/// Gets user config folder for current product.
		/// </summary>
		public string ConfigFolderName
		{
			get
			{
				// The parts are joined with spaces in a fixed order and empty parts are skipped.
				// For example, name "Studio", edition "Pro", build type "Beta" and IDE suffix "X"
				// give "Studio Pro Beta\X". A null ProductName with other parts set leaves a
				// leading space.
				string name = ProductName;
				if (!String.IsNullOrEmpty(ProductEdition))
					name = String.Format("{0} {1}", name, ProductEdition);
				if (!String.IsNullOrEmpty(BuildType))
					name = String.Format("{0} {1}", name, BuildType);
				if (!String.IsNullOrEmpty(ProductPrefix))
					name = String.Format("{0} {1}", name, ProductPrefix);
				// The IDE suffix becomes a subfolder rather than a suffix, so all IDE variants of
				// one product name share a parent folder.
				if (!String.IsNullOrEmpty(IdeSuffix))
					name = Path.Combine(name, IdeSuffix);

				return name;
			}
		}

		/// <summary>
		/// Gets user's config folder path.
		/// </summary>
		public string ConfigFolderPath
		{
			get
			{
				// Path.Combine throws if ConfigFolderName is null, which happens when every
				// product part is null.
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
					CompanyName), ConfigFolderName);
			}
		}

		#endregion
	}
}
