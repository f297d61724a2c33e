/*
 * Declares an internal enum with three content sources: File, Query and Clipboard.
 */
using System.IO;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor.DataEditor
{
	enum ContentSource
	{
		File,
		Query,
		Clipboard
	}
}
