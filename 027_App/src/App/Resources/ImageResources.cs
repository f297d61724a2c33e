/*
 * Strongly typed access to the assembly's embedded resources. One ResourceManager, created on
 * first use, serves two images and two text resources, each looked up with the culture held in
 * Culture.
 */
namespace App.Resources
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal class ImageResources
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal ImageResources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Created once and kept in a static field, which later reads reuse.
				if (object.ReferenceEquals(global::App.Resources.ImageResources.resourceMan, null))
				{
					global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("", typeof(global::App.Resources.ImageResources).Assembly);
					global::App.Resources.ImageResources.resourceMan = resourceManager;
				}
				return global::App.Resources.ImageResources.resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return global::App.Resources.ImageResources.resourceCulture;
			}
			set
			{
				global::App.Resources.ImageResources.resourceCulture = value;
			}
		}

		/// <summary>
		/// A missing resource yields null, and a resource of another type makes the cast throw
		/// InvalidCastException; Icon behaves the same way.
		/// </summary>
		internal static global::System.Drawing.Bitmap About
		{
			get
			{
				object @object = global::App.Resources.ImageResources.ResourceManager.GetObject("About", global::App.Resources.ImageResources.resourceCulture);
				return (global::System.Drawing.Bitmap)@object;
			}
		}

		internal static global::System.Drawing.Icon Icon
		{
			get
			{
				object @object = global::App.Resources.ImageResources.ResourceManager.GetObject("Icon", global::App.Resources.ImageResources.resourceCulture);
				return (global::System.Drawing.Icon)@object;
			}
		}

		/// <summary>
		/// Text resources: SqlCompleteProductInfo passes Logo to XamlImage.Load and LogoFull to the
		/// banner builder.
		/// </summary>
		internal static string Logo
		{
			get
			{
				return global::App.Resources.ImageResources.ResourceManager.GetString("Logo", global::App.Resources.ImageResources.resourceCulture);
			}
		}

		internal static string LogoFull
		{
			get
			{
				return global::App.Resources.ImageResources.ResourceManager.GetString("LogoFull", global::App.Resources.ImageResources.resourceCulture);
			}
		}
	}
}
