using System;
using System.Text;
using System.Globalization;

namespace Devart.Shell
{
  internal sealed class HexFormatter : IDisposable
  {
    public byte SpacesAfterAddress
    {
      get { return this.spacesAfterAddress; }
    }
    public byte SpacesBetweenHexCols
    {
      get { return this.spacesBetweenHexCols; }
    }
    public byte SpacesBeforeText
    {
      get { return this.spacesBeforeText; }
    }
    public byte SpacesBetweenBytes
    {
      get { return this.spacesBetweenBytes; }
    }
    public byte RowBytesCount
    {
      get { return this.rowBytesCount; }
    }
    public byte ColumnBytesCount
    {
      get { return this.columnBytesCount; }
    }
    public int AddressWidth
    {
      get { return this.addressWidth; }
    }

    public byte ColumnsCount { get { return (byte)(this.RowBytesCount / this.ColumnBytesCount); } }
    /// <summary>
    /// With defaults: 16*2 + 2 + 1*(8-1)*2 + 2 = 50 characters of hex part.
    /// </summary>
    public byte HexPartWidth { get { return (byte)(this.RowBytesCount * 2 + this.SpacesBetweenHexCols + (this.SpacesBetweenBytes * (this.ColumnBytesCount - 1) * this.ColumnsCount) + this.SpacesBeforeText); } }
    /// <summary>
    /// One readable char per byte plus the line break, e.g. 16 + 2 = 18 with CRLF.
    /// </summary>
    public byte TxtPartWidth { get { return (byte)(this.RowBytesCount + Environment.NewLine.Length); } }
    /// <summary>
    /// The byte cast wraps above 255; defaults give at most 8 + 2 + 50 + 18 = 78.
    /// </summary>
    public byte RowWidth { get { return (byte)(this.addressWidth + this.spacesAfterAddress + this.HexPartWidth + this.TxtPartWidth); } }

    public string FormattedText { get { return this.formattedText; } }
    /// <summary>
    /// Stays false after an abort, even if formatting had completed.
    /// </summary>
    public bool FormatDone { get { return this.formatDone && !this.formatAborted; } }

    private byte spacesAfterAddress = 2;
    private byte spacesBetweenHexCols = 2;
    private byte spacesBeforeText = 2;
    private byte spacesBetweenBytes = 1;
    private byte rowBytesCount = 16;
    private byte columnBytesCount = 8;
    private byte pageLinesCount = 100;
    private char substitutionChar = '.';

    private int addressWidth;
    private byte[] data;
    private bool formatDone;
    private bool formatAborted;
    private string formattedText = string.Empty;

    private EventHandler pageFormatHandler = null;
    private EventHandler dataFormatHandler = null;

    private object threadRestartSyncRoot = new object();

    public HexFormatter()
    {
    }

    public void Dispose()
    {
      this.formatAborted = true;
    }

    /// <summary>
    /// Format data with some restrictions
    /// </summary>
    /// <param name="localData">data to be formatted</param>
    public void Format(byte[] localData)
    {
      // Serialises restarts so two calls cannot share the buffers and flags.
      lock (this.threadRestartSyncRoot)
      {
        this.formatDone = false;
        this.formattedText = string.Empty;

        // Null or empty input still raises DataFormatDone, with empty text.
        if (localData == null || localData.Length == 0)
        {
          this.formatDone = true;
          this.OnDataFormatted(EventArgs.Empty);
          return;
        }

        this.data = localData;
        this.Begin();
      }
    }

    /// <summary>
    /// This event will be invoked when each of pages were formatted 
    /// </summary>
    public event EventHandler PageFormatDone
    {
      add { this.pageFormatHandler += value; }
      remove { this.pageFormatHandler -= value; }
    }

    /// <summary>
    /// This event will be invoked when whole data were formatted
    /// </summary>
    public event EventHandler DataFormatDone
    {
      add { this.dataFormatHandler += value; }
      remove { this.dataFormatHandler -= value; }
    }

    private void Begin()
    {
      try
      {
        int dataLen = this.data.Length;
        this.addressWidth = GetAddressWidth(dataLen);

        //buffer size = RowWidth * N, where N - count of rows, 
        //it is possible to compute the count of rows
        //buffer size = RowWidth * RoundUp(dataLength / RowBytesCount) 
        int bufferSize = this.RowWidth * (int)Math.Ceiling((double)dataLen / this.RowBytesCount);

        // Address as X2/X4/X8 hex, left-aligned and padded by the trailing spaces, e.g.
        // "{0,-6:X4}".
        string addrWidthFmt = string.Format(CultureInfo.InvariantCulture, "{{0,-{0}:X{1}}}",
          this.addressWidth + this.spacesAfterAddress, this.addressWidth);
        // Each byte already carries SpacesBetweenBytes after it, so only the difference is padded
        // here.
        string colSpaceFmt = string.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}",
          this.spacesBetweenHexCols - this.spacesBetweenBytes);
        string textSpaceFmt = string.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}",
          this.spacesBeforeText - this.spacesBetweenBytes);
        // Each byte takes two hex digits plus its trailing spacing, e.g. "{0,-3:X2}".
        string byteSpacesFmt = string.Format(CultureInfo.InvariantCulture, "{{0,-{0}:X2}}",
          this.spacesBetweenBytes + 2);

        //buffer to store partially formatted data
        StringBuilder buffer = new StringBuilder(bufferSize);

        //hex part buffer
        StringBuilder hexBuffer = new StringBuilder(this.HexPartWidth);

        //text part buffer
        StringBuilder textBuffer = new StringBuilder(this.TxtPartWidth);

        //formats data
        int num = -1;
        byte row = 0;
        byte col = 0;
        int page = 0;
        // The loop checks formatAborted on each byte, so Dispose stops it from another thread.
        while (++num < dataLen && !this.formatAborted)
        {
          //format bytes to HEX
          hexBuffer.AppendFormat(byteSpacesFmt, this.data[num]);

          //format bytes to TEXT
          //!It is much simpler just to convert byte to char, but it will be wrong 
          //if user locale does not support some extra characters 
          char ch = Encoding.ASCII.GetChars(this.data, num, 1)[0];
          textBuffer.Append(this.CheckSubstitution(ch));
          col++;

          //if end of row
          if (++row == this.rowBytesCount)
          {
            //setup address column
            buffer.AppendFormat(addrWidthFmt, num - 15);

            //setup hex space before text column
            hexBuffer.AppendFormat(textSpaceFmt, "");

            //write hex to buffer
            buffer.Append(hexBuffer.ToString());
            hexBuffer.Remove(0, hexBuffer.Length);

            //add newLine
            textBuffer.Append(Environment.NewLine);

            //write text to buffer
            buffer.Append(textBuffer.ToString());
            textBuffer.Remove(0, textBuffer.Length);

            //check page
            if (++page == this.pageLinesCount)
            {
              this.formattedText = buffer.ToString();
              this.OnPageFormatted(EventArgs.Empty);
            }

            row = 0;
            col = 0;
          }
          else if (col == this.columnBytesCount)
          {
            //setup space before column
            hexBuffer.AppendFormat(colSpaceFmt, "");
            col = 0;
          }
        }

        //If thread was aborted formattedText is set to empty string
        if (this.formatAborted)
        {
          // Partial text is discarded so readers never see a half-formatted result.
          this.formattedText = string.Empty;
          return;
        }

        //if for tail
        if (hexBuffer.Length > 0)
        {
          //setup address column
          buffer.AppendFormat(addrWidthFmt, dataLen - textBuffer.Length);

          //setup tail
          string tailSpaceFmt = string.Format(CultureInfo.InvariantCulture, "{{0,-{0}}}",
            hexBuffer.Capacity - hexBuffer.Length);
          hexBuffer.AppendFormat(tailSpaceFmt, "");

          //hex part
          buffer.Append(hexBuffer.ToString());
          hexBuffer.Remove(0, hexBuffer.Length);

          //text part
          buffer.Append(textBuffer.ToString());
          textBuffer.Remove(0, textBuffer.Length);
        }

        //copy formatted data to formattedText
        this.formatDone = true;
        this.formattedText = buffer.ToString();

        this.OnDataFormatted(EventArgs.Empty);
      }
      catch (OutOfMemoryException e)
      {
        // Wraps memory failure for large inputs into a message exception shown to the user.
        throw new MessageException(ErrorsRes.OutOfMemoryMessage, e);
      }
    }

    private void OnPageFormatted(EventArgs e)
    {
      if (!this.formatAborted && this.pageFormatHandler != null)
        this.pageFormatHandler(this, e);
    }

    private void OnDataFormatted(EventArgs e)
    {
      if (!this.formatAborted && this.dataFormatHandler != null)
        this.dataFormatHandler(this, e);

      // Resets after notifying, so FormatDone is true only inside DataFormatDone handlers.
      this.formatDone = false;
    }

    private static byte GetAddressWidth(int length)
    {
      // Width follows data length: up to 255 bytes gives 2 digits, up to 65535 gives 4, otherwise
      // 8.
      if (length <= 0xff) return 2;
      if (length <= 0xffff) return 4;
      return 8;
    }

    private char CheckSubstitution(char ch)
    {
      byte b = Encoding.ASCII.GetBytes(new char[] { ch })[0];
      // Control codes below 32 and anything the ASCII encoder replaces become the substitution
      // char; 127 passes through.
      return (b < 32 || b > 127) ? this.substitutionChar : ch;
    }
  }
}
