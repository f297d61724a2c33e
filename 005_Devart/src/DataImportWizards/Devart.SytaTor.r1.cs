/*
 * Contracts and small value types for an import wizard's data preview. The host interface covers
 * saving and restoring option state, running a background loader whose data or error comes back to
 * the host, showing a preview control, and raising reload and status events. The remaining types
 * describe cell ranges, counts, string lookups and row reading. None of them carries code, so call
 * order is left to implementers.
 */
namespace DataImportWizards
{
    internal interface IPreviewHost
    {
        bool Modified
        {
            get;
        }

        string HelpKeyword
        {
            get;
        }

        void LoadState(bool initial, Devart.Shell.IOptionGroup options);
        void SaveState(Devart.Shell.IOptionGroup options);
        void BeginLoadPreview();
        void LoadPreview(object data);
        System.Windows.Forms.Control PreviewControl
        {
            get;
        }

        BackgroundTask CreatePreviewLoader();
        void OnPreviewLoaderError(System.IO.ErrorEventArgs e);
        void EndWait();
        void BeginWait();
        event System.EventHandler ReloadPreview;
        event System.EventHandler<StatusEventArgs> ShowInfo;
    }

    /// <summary>
    /// Values are set explicitly, so code storing them as integers keeps its meaning if members are
    /// reordered.
    /// </summary>
    internal enum PreviewDisplayMode : int
    {
        ShowAll = 0,
        ShowPlaceHolders = 1,
        Hide = 2,
    }

    /// <summary>
    /// Row bounds fit 0 to 65535 and column bounds 0 to 255; wider ranges cannot be represented.
    /// </summary>
    internal struct RangeBounds
    {
        public ushort FirstRow;
        public ushort LastRow;
        public byte FirstColumn;
        public byte LastColumn;
    }

    internal interface ICountProvider
    {
        [System.Runtime.CompilerServices.SpecialName]
        uint GetCount();
    }

    internal delegate System.Collections.Generic.List<ColumnTypeInfo> ReadRowsDelegate(System.Data.IDataReader reader, System.Collections.Generic.List<Devart.SytaTor.DataImport.SourceColumnInfo> columnInfo, System.Text.Encoding encoding);


    internal interface IStringLookup
    {
        [System.Runtime.CompilerServices.SpecialName]
        uint GetRowCount();

        [System.Runtime.CompilerServices.SpecialName]
        uint GetColumnCount();

        [System.Runtime.CompilerServices.SpecialName]
        System.Collections.Generic.Dictionary<int, string> GetNameTable();

    }

    /// <summary>
    /// Every field starts at offset zero, so writing one overwrites the others and reading a
    /// different field reinterprets the same bytes; the struct is as large as decimal, its widest
    /// member.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    internal struct ValueUnion
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        internal byte ByteValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal short ShortValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal int IntValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal long LongValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal decimal DecimalValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal float FloatValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal double DoubleValue;

        [System.Runtime.InteropServices.FieldOffset(0)]
        internal bool BoolValue;

        /// <summary>
        /// Occupies the same first eight bytes as LongValue and DoubleValue.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        internal System.DateTime DateValue;
    }

    internal interface IProgressReport
    {
        int Progress
        {
            get;
        }

    }
}
