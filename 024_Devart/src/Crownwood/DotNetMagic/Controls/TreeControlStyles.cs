using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Lists all the predefined styles 
	/// </summary>
	public enum TreeControlStyles
	{
		/// <summary>Standard Windows Forms TreeView with all plain nodes.</summary>
		StandardPlain,
		/// <summary>Standard Windows Forms TreeView with all themed nodes.</summary>
		StandardThemed,
		/// <summary>Explorer style with some standard nodes and some group nodes.</summary>
		Explorer,
		/// <summary>Browser style with all plain nodes.</summary>
		Navigator,
		/// <summary>Group node style.</summary>
		Group,
		/// <summary>Office light style.</summary>
		GroupOfficeLight,
		/// <summary>Office dark style.</summary>
		GroupOfficeDark,
		/// <summary>Line style for nodes in a list.</summary>
		List,
		/// <summary>Office light blue style.</summary>
		GroupOfficeBlueLight,
		/// <summary>Office dark blue style.</summary>
		GroupOfficeBlueDark,
		/// <summary>Office light silver style.</summary>
		GroupOfficeSilverLight,
		/// <summary>Office dark silver style.</summary>
		GroupOfficeSilverDark,
		/// <summary>Office light black style.</summary>
		GroupOfficeBlackLight,
		/// <summary>Office dark black style.</summary>
		GroupOfficeBlackDark
	}
}
