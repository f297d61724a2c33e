/*
 * Provides three independent helpers for editing large object (LOB) values. LobFormatHelper turns
 * a LobFormat into a display string. It also copies a LOB value to the clipboard in two forms: a
 * one-item list of CellData under the data editor's own clipboard format, and a standard image or
 * text form chosen by the format. RichEditCtrl is a rich edit control that answers the "Standard"
 * group's Print, Copy, Cut and Paste commands through ICommandTarget, where UpdateCommand sets
 * each command's state and InvokeCommand runs it. Circle computes the circle that passes through
 * three points.
 */
using System;

using Devart.Shell.Common.Utils;

using DevExpress.XtraRichEdit;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.UI;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell.Common;
using Point = System.Windows.Point;
using System.Windows.Media;

namespace Devart.SytaTor.LobEditing
{
    /// <summary>
    /// Stateless helpers keyed on LobFormat; a format without its own case gets an empty name, or
    /// only the cell-data entry on the clipboard.
    /// </summary>
    internal static class LobFormatHelper
    {
        /// <summary>
        /// Returns the resource string for each listed format; any other value, such as Pdf, yields
        /// an empty string.
        /// </summary>
        internal static string GetFormatName(LobFormat format)
        {
            switch (format)
            {
                case LobFormat.Unknown:
                    return DbStringsRes.LobUnknown;
                case LobFormat.Bmp:
                    return DbStringsRes.LobImageBmp;
                case LobFormat.Ico:
                    return DbStringsRes.LobImageIco;
                case LobFormat.Gif:
                    return DbStringsRes.LobImageGif;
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
                case LobFormat.Binary:
                    return DbStringsRes.LobBinary;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Builds one DataObject holding the raw cell value and, for a listed format, a formatted
        /// form. Every exception raised inside is caught and discarded, so a failed copy is never
        /// reported to the caller.
        /// </summary>
        internal static void CopyToClipboard(ILobData lobData, LobFormat format)
        {
            try
            {
                DataObject dataObject = new DataObject();

                // The raw value goes into a single-element list so that a paste inside the data
                // editor receives the unformatted value, whatever format is chosen below.
                CellData cellData = new CellData(0, 0, null);
                cellData.SetData(lobData.Value, true);
                List<CellData> data = new List<CellData>(1);
                data.Add(cellData);
                dataObject.SetData(CommonConstants.DataEditorClipboardFormat, data);

                if (lobData != null)
                {
                    switch (format)
                    {
                        case LobFormat.Ico:
                        case LobFormat.Gif:
                        case LobFormat.Png:
                        case LobFormat.Tif:
                            {
                                // These formats are copied into a new bitmap of the same size and
                                // resolution. The bitmap is cleared to white and the image is
                                // drawn over it, so transparent pixels reach the clipboard as
                                // white.
                                System.Drawing.Image img = (System.Drawing.Image)lobData.GetFormattedValue(format);
                                System.Drawing.Bitmap newImage = new System.Drawing.Bitmap(img);
                                newImage.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newImage);
                                g.Clear(System.Drawing.Color.White);                    //transparency problem (jreport)
                                g.DrawImageUnscaled(img, 0, 0);
                                // Only the Graphics is disposed here; newImage is handed to the
                                // DataObject.
                                g.Dispose();

                                dataObject.SetImage(newImage);
                                break;
                            }
                        case LobFormat.Bmp:
                        case LobFormat.Jpeg:
                            {
                                // Bmp and Jpeg images go on the clipboard exactly as
                                // GetFormattedValue returns them, without redrawing.
                                dataObject.SetImage((System.Drawing.Image)lobData.GetFormattedValue(format));
                                break;
                            }
                        case LobFormat.RichText:
                            {
                                // RichText is offered as RTF, while Text and Xml below are offered
                                // as Unicode text.
                                dataObject.SetText((string)lobData.GetFormattedValue(format), TextDataFormat.Rtf);
                                break;
                            }
                        case LobFormat.Text:
                        case LobFormat.Xml:
                            {
                                dataObject.SetText((string)lobData.GetFormattedValue(format), TextDataFormat.UnicodeText);
                                break;
                            }
                        case LobFormat.Binary:
                            {
                                // Binary data is placed on the clipboard as plain text built by
                                // MiscUtils.ToHexWithPrefix, not as raw bytes.
                                byte[] bytes = (byte[])lobData.GetFormattedValue(format);

                                dataObject.SetText(MiscUtils.ToHexWithPrefix(bytes), TextDataFormat.Text);
                                break;
                            }
                    }
                }

                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch { }
        }
    }

    /// <summary>
    /// A RichEditControl that uses the UI font, lets one key pass through message pre-processing
    /// and handles the Standard command group itself.
    /// </summary>
    internal sealed class RichEditCtrl : RichEditControl, ICommandTarget
    {
        public RichEditCtrl()
        {
            Font = VisualStyleConstants.FontUI;
        }

        /// <summary>
        /// For the two message codes tested, a WParam of 13 makes the method return false without
        /// calling the base class. That message is therefore not consumed here and goes on to
        /// normal dispatch.
        /// </summary>
        public override bool PreProcessMessage(ref Message m)
        {
            if (m.Msg == 0x100 || m.Msg == 0x101)
            {
                if (m.WParam.ToInt32() == 13)
                {
                    return false;
                }
            }

            return base.PreProcessMessage(ref m);
        }

        #region ICommandTarget Members

        /// <summary>
        /// RegisterCommandHandlers ignores its arguments, so commands reach this control only
        /// through UpdateCommand and InvokeCommand.
        /// </summary>
        public string ShortcutContext => String.Empty;

        public void RegisterCommandHandlers(string group, string name, CommandHandler handler, CommandHandler updateHandler) { }

        /// <summary>
        /// Returns Ignored for any group other than "Standard" and NotSupported for unknown names
        /// in that group. For the four known names it sets Enabled and Visible and returns Updated.
        /// </summary>
        public CommandStatus UpdateCommand(ICommand command, object state)
        {
            if (command.Group != "Standard")
                return CommandStatus.Ignored;

            if (command.Name == "Print")
            {
                command.Enabled = IsPrintingAvailable;
                command.Visible = true;
            }
            else if (command.Name == "Copy")
            {
                // Copy needs a non-empty selection; Cut also requires the control not to be
                // ReadOnly.
                command.Enabled = Document.Selection.Length > 0;
                command.Visible = true;
            }
            else if (command.Name == "Cut")
            {
                command.Enabled = !ReadOnly && Document.Selection.Length > 0;
                command.Visible = true;
            }
            else if (command.Name == "Paste")
            {
                // Paste starts disabled. It is enabled only when the control is editable and the
                // clipboard holds string data; a null clipboard result keeps it disabled.
                command.Enabled = false;
                if (!ReadOnly)
                {
                    IDataObject data = MiscUtils.GetDataFromClipboard();
                    command.Enabled = (data != null && data.GetDataPresent(DataFormats.StringFormat));
                }
                command.Visible = true;
            }
            else
                return CommandStatus.NotSupported;

            return CommandStatus.Updated;
        }

        /// <summary>
        /// Matches group and name the same way as UpdateCommand and returns Executed. It does not
        /// re-check the Enabled state that UpdateCommand computed.
        /// </summary>
        public CommandStatus InvokeCommand(ICommand command, object state)
        {
            if (command.Group != "Standard")
                return CommandStatus.Ignored;

            if (command.Name == "Print")
                ShowPrintPreview();
            else if (command.Name == "Copy")
                Copy();
            else if (command.Name == "Cut")
                Cut();
            else if (command.Name == "Paste")
                Paste();
            else
                return CommandStatus.NotSupported;

            return CommandStatus.Executed;
        }

        #endregion
    }

    /// <summary>
    /// Circle through three points; center and radius are set only in the constructor.
    /// </summary>
    internal struct Circle
    {
        private Point center;          
        private double radius;         

        /// <summary>
        /// Solves the two linear equations for the center by Cramer's rule. For example, (1,0),
        /// (0,1) and (-1,0) give A=1, B=0, C=0 and det=1*1-1*(-1)=2. That yields center (0,0) and
        /// r=1.
        /// </summary>
        public Circle(Point p1, Point p2, Point p3)
	    {
		    this.center = new Point();
            this.radius = 0;
		    // Refer to http://mathworld.wolfram.com/Circle.html

		    double A = p2.X*p2.X+p2.Y*p2.Y;
		    double B = (p1.X*p1.X+p1.Y*p1.Y-A)/2;
		    double C = (A-p3.X*p3.X-p3.Y*p3.Y)/2;

		    double det = (p1.X-p2.X)*(p2.Y-p3.Y)-(p2.X-p3.X)*(p1.Y-p2.Y);
		    // When |det| is at most 1e-6 the points are collinear or nearly so, and the struct
		    // keeps center (0,0) and radius 0.
		    if(Math.Abs(det)>1e-6)
		    {
			    det = 1/det;
			    double x = (B*(p2.Y-p3.Y)-C*(p1.Y-p2.Y))*det;
			    double y = ((p1.X-p2.X)*C-(p2.X-p3.X)*B)*det;

                // The radius is the distance from the computed center to p1.
                double r = Math.Sqrt((x - p1.X) * (x - p1.X) + (y - p1.Y) * (y - p1.Y));

                this.Center = new Point(x, y);
                this.Radius = r;
		    }
	    }

        public Point Center
        {
            get { return this.center; }
            private set { this.center = value; }
        }

        public double Radius
        {
            get { return this.radius; }
            private set { this.radius = value; }
        }
    }
}
