using System.ComponentModel.Design.Serialization;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Common 
{
	/// <summary>
	/// Identifies the integral edge to omit the border on, aka. it touches the container edge.
	/// </summary>
	public enum OmitEdge
	{
		/// <summary>Omit top of the border.</summary>
		Top,					
		/// <summary>Omit left of the border.</summary>
		Left,				
		/// <summary>Omit bottom of the border.</summary>
		Bottom,				
		/// <summary>Omit right of the border.</summary>
		Right,			
		/// <summary>Do not omit any border.</summary>
		None					
	}
}
