using System;
using System.Collections.Generic;

namespace Devart.Shell
{
	/// <summary>
	/// Представляет маркер.
	/// </summary>
	public interface ITextMarker
	{
		/// <summary>
		/// Тип маркера.
		/// </summary>
		TextMarkerType MarkerType { get; set; }
		/// <summary>
		/// Индекс приоритета.
		/// </summary>
		int Priority { get; }
		/// <summary>
		/// Позиция в буфере.
		/// </summary>
		TextSpan TextSpan { get; set; }
		/// <summary>
		/// Текст подсказки.
		/// </summary>
		string ToolTip { get; set; }
		/// <summary>
		/// Удаляет маркер.
		/// </summary>
		void Delete();
	}

	/// <summary>
	/// Представляет коллекцию маркеров.
	/// </summary>
	public interface ITextMarkerCollection : IDisposable
	{
		/// <summary>
		/// Markers are found by index or by line; GetMarkers returns those on one line.
		/// </summary>
		ITextMarker this[int index] { get; }
		int Count { get; }
		/// <summary>
		/// Creates a marker over the span and returns it so it can be changed or deleted later.
		/// </summary>
		ITextMarker Add(TextMarkerType markerType, TextSpan textSpan);
		IList<ITextMarker> GetMarkers(int line);
		void RemoveAll();
		/// <summary>
		/// Pair BeginUpdate with EndUpdate around bulk changes to the markers.
		/// </summary>
		void BeginUpdate();
		void EndUpdate();

		event EventHandler<TextMarkerEventArgs> TextMarkerAdded;
		/// <summary>
		/// Raised before a marker is added; TextMarkerAdded follows after it is added.
		/// </summary>
		event EventHandler<TextMarkerEventArgs> TextMarkerAdding;
		event EventHandler<TextMarkerEventArgs> TextMarkerChanged;
		event EventHandler<TextMarkerEventArgs> TextMarkerDeleted;
	}
}
