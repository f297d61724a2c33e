/*
 * Declares the fields of four data viewer views. There are two compare views with two status
 * captions each, an error view with a centered label, and a hex view with one status text. Each
 * view keeps the view model it was built with and the editor control it hosts. components_ owns
 * the bar manager and is disposed with the view.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraPdfViewer;
using Devart.Shell;

namespace Devart.SytaTor {
	#region /HexDiffLobView.cs
	partial class HexDiffLobView : Devart.SytaTor.LobViewBase, ITextSearchProvider {
		/// <summary>
		/// The view model passed to the constructor; its Value1 and Value2 fill the compare
		/// control.
		/// </summary>
		Devart.SytaTor.DiffHexLobViewModel dataFilter_;
		/// <summary>
		/// The compare control made by the text compare service in the constructor.
		/// </summary>
		ITextCompareControl impl_;
		System.ComponentModel.IContainer components_;
		DevExpress.XtraBars.BarManager barManager_;
		DevExpress.XtraBars.Bar statusBar_;
		DevExpress.XtraBars.BarStaticItem statusCaption_;
		/// <summary>
		/// Right-aligned second caption, bound to StatusCaptionDiff.
		/// </summary>
		DevExpress.XtraBars.BarStaticItem statusCaptionDiff_;
		DevExpress.XtraBars.BarDockControl barDockControlTop_;
		DevExpress.XtraBars.BarDockControl barDockControlBottom_;
		DevExpress.XtraBars.BarDockControl barDockControlLeft_;
		DevExpress.XtraBars.BarDockControl barDockControlRight_;
	}
	#endregion /HexDiffLobView.cs
	#region /TextDiffLobView.cs
	partial class TextDiffLobView : Devart.SytaTor.LobViewBase, ITextSearchProvider {
		Devart.SytaTor.DiffTextLobViewModel dataFilter_;
		ITextCompareControl impl_;
		System.ComponentModel.IContainer components_;
		DevExpress.XtraBars.BarManager barManager_;
		DevExpress.XtraBars.Bar statusBar_;
		DevExpress.XtraBars.BarStaticItem statusCaption_;
		DevExpress.XtraBars.BarStaticItem statusCaptionDiff_;
		DevExpress.XtraBars.BarDockControl barDockControlTop_;
		DevExpress.XtraBars.BarDockControl barDockControlBottom_;
		DevExpress.XtraBars.BarDockControl barDockControlLeft_;
		DevExpress.XtraBars.BarDockControl barDockControlRight_;
	}
	#endregion /TextDiffLobView.cs
	#region /ErrorLobView.cs
	partial class ErrorLobView : Devart.SytaTor.LobViewBase {
		System.ComponentModel.IContainer components_;
		System.Windows.Forms.TableLayoutPanel tlpMain_;
		/// <summary>
		/// Label whose text Localize replaces with the resource text.
		/// </summary>
		DevExpress.XtraEditors.LabelControl lbError_;
	}
	#endregion /ErrorLobView.cs
	#region /HexLobView.cs
	partial class HexLobView : Devart.SytaTor.LobViewBase, ITextSearchProvider {
		/// <summary>
		/// Source of the status text and of the bytes the editor shows.
		/// </summary>
		Devart.SytaTor.HexLobViewModel dataFilter_;
		/// <summary>
		/// Hex editor created in the constructor and docked to fill the view.
		/// </summary>
		Devart.Shell.IHexEditor impl_;
		System.ComponentModel.IContainer components_;
		DevExpress.XtraBars.BarManager barManager_;
		DevExpress.XtraBars.Bar statusBar_;
		DevExpress.XtraBars.BarStaticItem statusText_;
		DevExpress.XtraBars.BarDockControl barDockControlTop_;
		DevExpress.XtraBars.BarDockControl barDockControlBottom_;
		DevExpress.XtraBars.BarDockControl barDockControlLeft_;
		DevExpress.XtraBars.BarDockControl barDockControlRight_;
	}
	#endregion /HexLobView.cs
}
