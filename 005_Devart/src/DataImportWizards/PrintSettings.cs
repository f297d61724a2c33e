using System.IO;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
    /// <summary>   
    /// Represents the page margins and page setup in the sheet.
    /// </summary>
    internal class PrintSettings
    {
        /// <summary>
        /// Gets left page margin.
        /// </summary>
        public MarginRecord LeftMargin
        {
	        get { return left; }
	    }

        /// <summary>
        /// Gets right page margin.
        /// </summary>
        public MarginRecord RightMargin
        {
	        get { return right; }
	    }

        /// <summary>
        /// Gets top page margin.
        /// </summary>
        public MarginRecord TopMargin
        {
	        get { return top; }
	    }

        /// <summary>
        /// Gets bottom page margin.
        /// </summary>
        public MarginRecord BottomMargin
        {
	        get { return bottom; }
	    }

        /// <summary>
        /// Gets page setup.
        /// </summary>
        public PrintSetupRecord PageSetup
        {
            get { return pageSetup; }
        }

        MarginRecord left = new MarginRecord(RecordTypes.LEFTMARGIN);

        MarginRecord right = new MarginRecord(RecordTypes.RIGHTMARGIN);

        MarginRecord top = new MarginRecord(RecordTypes.TOPMARGIN);

        MarginRecord bottom = new MarginRecord(RecordTypes.BOTTOMMARGIN);

        PrintSetupRecord pageSetup = new PrintSetupRecord();

        public void WriteTo(Stream stream)
        {
            // Margins are written in left, right, top, bottom order, followed by the page setup
            // record.
            left.Save(stream);
            right.Save(stream);
            top.Save(stream);
            bottom.Save(stream);
            pageSetup.Save(stream);
        }
    }
}
