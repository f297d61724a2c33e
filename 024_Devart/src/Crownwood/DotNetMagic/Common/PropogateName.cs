using System;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Identifies a property of a specific object.
	/// </summary>
	public enum PropogateName
	{
		/// <summary>Apply the Appearence style.</summary>
		Style,					// Apply of 'Appearence' style
		/// <summary>Apply the BackColor property.</summary>
		BackColor,				// Apply new 'BackColor' property
		/// <summary>Apply the ActiveColor property.</summary>
		ActiveColor,			// Apply new 'ActiveColor' property
		/// <summary>Apply the ActiveTextColor property.</summary>
		ActiveTextColor,		// Apply new 'ActiveTextColor' property
		/// <summary>Apply the InactiveTextColor property.</summary>
		InactiveTextColor,			// Apply new 'InactiveTextColor' property
		/// <summary>Apply the ResizeBarColor property.</summary>
		ResizeBarColor,			// Apply new 'ResizeBarColor' property
		/// <summary>Apply the ResizeBarVector property.</summary>
		ResizeBarVector,		// Apply new 'ResizeBarVector' property
		/// <summary>Apply the CaptionFont property.</summary>
		CaptionFont,				// Apply new 'CaptionFont' property
		/// <summary>Apply the TabControlFont property.</summary>
		TabControlFont,				// Apply new 'TabControlFont' property
		/// <summary>Apply the ZoneMinMax property.</summary>
		ZoneMinMax,						// Apply 'ZoneMinMax' property
		/// <summary>Include the Content area of a Bordered cell.</summary>
		PlainTabBorder,					// Apply 'PlainTabBorder' property
		/// <summary>Allow Floating Pane to be displayed on TaskBar.</summary>
		FloatingInTaskBar,				// Use floating pane window in taskbar
		/// <summary>Allow Floating Pane to use icon of selected Tab Page.</summary>
		FloatingTaskBarIcon,			// Use PageIcon as TaskBar Icon for floating pane
		/// <summary>Indicates how captions are shown on DockingTabbedGroup left and right edges.</summary>
		AllowSideCaptions,
		/// <summary>Indicates to show all stubs, even those hidden in a container.</summary>
		StubsShowAll,
		/// <summary>Indicates if floating windows of docking manager can be resized.</summary>
		AllowResize,
		/// <summary>Indicates that Office2007 themes should be Clear Type optimized.</summary>
		Apply2007ClearType
	}
}
