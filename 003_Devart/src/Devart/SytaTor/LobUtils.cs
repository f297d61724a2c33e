/*
 * Maps LOB formats to display strings and copies LOB values to the clipboard. The copy stores the
 * raw value as a one-cell list under the data editor clipboard format. It then adds an image or
 * text representation chosen by the format. Any exception during the copy is caught and ignored.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Utils;

namespace Devart.SytaTor
{
	static class LobUtils
	{

		/// <summary>
		/// Returns the matching resource string, or an empty string for a value outside the listed
		/// cases.
		/// </summary>
		public static string GetFormatInfo(LobFormat lobFormat)
		{
			switch (lobFormat)
			{
				case LobFormat.Binary:
					return DbStringsRes.LobBinary;
				case LobFormat.Bmp:
					return DbStringsRes.LobImageBmp;
				case LobFormat.Gif:
					return DbStringsRes.LobImageGif;
				case LobFormat.Ico:
					return DbStringsRes.LobImageIco;
				case LobFormat.Jpeg:
					return DbStringsRes.LobImageJpeg;
				case LobFormat.Png:
					return DbStringsRes.LobImagePng;
				case LobFormat.Tif:
					return DbStringsRes.LobImageTif;
				case LobFormat.RichText:
					return DbStringsRes.LobRichText;
				case LobFormat.Text:
					return DbStringsRes.LobText;
				case LobFormat.Xml:
					return DbStringsRes.LobXml;
				case LobFormat.Unknown:
					return DbStringsRes.LobUnknown;
				default:
					return string.Empty;
			}
		}

		public static void CopyLobDataToClipboard(ILobData lobData, LobFormat lobFormat)
		{
			try
			{
				DataObject data = new DataObject();

				CellData cellData = new CellData(0, 0, null);
				cellData.SetData(lobData.Value, true);
				List<CellData> dataList = new List<CellData>(1);
				dataList.Add(cellData);
				data.SetData(CommonConstants.DataEditorClipboardFormat, dataList);

				if (lobData != null)
				{
					switch (lobFormat)
					{
						case LobFormat.Ico:
						case LobFormat.Gif:
						case LobFormat.Tif:
						case LobFormat.Png:
							// These formats are redrawn over a white-filled bitmap of the same
							// size, so transparent areas come out white in the copied image.
							Image image = (Image)lobData.GetFormattedValue(lobFormat);
							Bitmap imageBitmap = new Bitmap(image);
							// Matching the source resolution lets DrawImageUnscaled draw the image
							// at its own size, covering the bitmap one to one.
							imageBitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
							Graphics graphics = Graphics.FromImage(imageBitmap);
							graphics.Clear(Color.White);
							graphics.DrawImageUnscaled(image, 0, 0);
							graphics.Dispose();
							data.SetImage(imageBitmap);
							break;
						case LobFormat.Bmp:
						case LobFormat.Jpeg:
							data.SetImage((Image)lobData.GetFormattedValue(lobFormat));
							break;
						case LobFormat.RichText:
							// Rich text is offered as RTF.
							data.SetText((string)lobData.GetFormattedValue(lobFormat), TextDataFormat.Rtf);
							break;
						case LobFormat.Text:
						case LobFormat.Xml:
							data.SetText((string)lobData.GetFormattedValue(lobFormat), TextDataFormat.UnicodeText);
							break;
						case LobFormat.Binary:
							byte[] byteData = ((byte[])lobData.GetFormattedValue(lobFormat));
							// Binary data is offered as prefixed hexadecimal text.
							data.SetText(MiscUtils.ToHexWithPrefix(byteData), TextDataFormat.Text);
							break;
					}
				}

				// Passing true keeps the data on the clipboard after the application exits.
				Clipboard.SetDataObject(data, true);
			}
			catch
			{ }
		}
	}

}
