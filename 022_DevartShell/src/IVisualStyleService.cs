using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace Devart.Shell
{
	/// <summary>
	/// Возможности сервиса управления скинами оболочки.
	/// </summary>
	[Guid("73AAF84A-E84D-4376-AB0B-D89A010C9602")]
	public interface IVisualStyleService : IService
	{
		/// <summary>
		/// Текущий визуальный стиль.
		/// </summary>
		VisualStyle Style { get; }

		/// <summary>
		/// Включен ли темный скин.
		/// </summary>
		bool IsDark { get; }
		/// <summary>
		/// Возвращает цвета оболочки по заданной константе.
		/// </summary>
		/// <param name="color">Константа, задающая необходимый цвет.</param>
		/// <returns>Цвет, соответствующий заданной константе, в текущей теме оболочки.</returns>
		Color GetColor(SkinColors color);

		/// <summary>
		/// Raised after the style changes; reread colors with GetColor.
		/// </summary>
		event EventHandler StyleChanged;
	}
}
