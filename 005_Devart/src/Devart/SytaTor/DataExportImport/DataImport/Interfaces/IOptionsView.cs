/*
 * Contract for an import options page: LoadState and SaveState move values to and from an
 * IOptionGroup, the preview members create a PreviewLoader and show its data or errors, and two
 * events ask the host to reload the preview or show a message.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Devart.Shell;
using Devart.SytaTor.DataImport;

namespace Devart.SytaTor.DataExportImport.DataImport.Interfaces
{
	internal interface IOptionsView
	{
		bool Modified { get;}

		string HelpKeyword { get;}

		void LoadState(bool reload, IOptionGroup options);

		void SaveState(IOptionGroup options);

		void BeginLoadPreview();

		void LoadPreview(object data);

		Control PreviewControl { get;}

		PreviewLoader CreatePreviewLoader();

		void OnPreviewLoaderError(System.IO.ErrorEventArgs e);

		void EndWait();

		void BeginWait();

		event EventHandler ReloadPreview;

		event System.EventHandler<InfoMessageEventArgs> ShowInfo;
	}
}
