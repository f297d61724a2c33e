using System.ComponentModel.Design;
using DevExpress.Data.Mask;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies a coloring style for use with Group nodes.
	/// </summary>
	public enum GroupColoring 
	{
		/// <summary>Use the control properties to colorize the group.</summary>
		ControlProperties,
		/// <summary>Use the Office2003 Light theme colors.</summary>
		Office2003Light,		
		/// <summary>Use the Office2003 Dark theme colors.</summary>
		Office2003Dark,			
		/// <summary>Use the Office2007 Blue Light theme colors.</summary>
		Office2007BlueLight,	
		/// <summary>Use the Office2007 Blue Dark theme colors.</summary>
		Office2007BlueDark,		
		/// <summary>Use the Office2007 Silver Light theme colors.</summary>
		Office2007SilverLight,	
		/// <summary>Use the Office2007 Silver Dark theme colors.</summary>
		Office2007SilverDark,	
		/// <summary>Use the Office2007 Black Light theme colors.</summary>
		Office2007BlackLight,	
		/// <summary>Use the Office2007 Black Dark theme colors.</summary>
		Office2007BlackDark		
	}
}
