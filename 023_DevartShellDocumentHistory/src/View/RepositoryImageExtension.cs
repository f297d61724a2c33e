/*
 * A XAML markup extension that returns the repository image with the given id, sized to the given
 * width and height. It returns the text "NoImage" when no image repository is registered.
 */
using System;
using System.Windows.Markup;

namespace Devart.Shell.DocumentHistory.View
{
	public class RepositoryImageExtension : MarkupExtension
	{
		private int imageId;
		private double height;
		private double width;

		public RepositoryImageExtension (int imageId, double width, double height)
		{
			this.imageId = imageId;
			this.width = width;
			this.height = height;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (ServiceManager.IsServiceRegistered<IImageRepository>())
			{
				// Width and height are cut to whole numbers, for example 16.7 becomes 16.
				return Common.XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(imageId, true), (int)width, (int)height);
			}
			return "NoImage";
		}
	}
}
