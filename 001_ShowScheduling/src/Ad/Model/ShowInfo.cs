using System;

namespace Devart.SytaTor.Ad.Model
{
	/// <summary>
	/// When an ad campaign, known by its name, was last shown; stored as JSON by ShowInfoStore.
	/// </summary>
	public class ShowInfo
	{
		public string Name { get; set; }

		public DateTime LastShowed { get; set; }
	}
}
