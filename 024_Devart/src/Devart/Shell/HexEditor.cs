/*
 * Shows a byte array as a read-only hex dump in which each formatted row holds an address, a hex
 * part and a text part. It also maps between byte offsets in the data and character offsets in the
 * view. Setting Data hands the bytes to a HexFormatter, and its completion events replace the
 * view's text. Keys, clicks and selection changes all work through the shared caretPos struct,
 * which GetCaretPosByByteOffset and GetCaretPosByCharOffset convert in each direction. Find builds
 * a text searcher over the decoded text and, for hex-digit patterns, a byte searcher over the raw
 * data; FindNext merges their hits and marks each one in both parts with line styles.
 */
namespace Devart.Shell {
    using Devart.Shell.Common.Utils;
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using System.ComponentModel;
    using QWhale.Editor;
    using QWhale.Common;

    internal sealed class HexEditor : CustomSyntaxEdit, IHexEditor, ITextSearchProvider, ISearchable, ITargetSelection, ICommandTarget {
        private HexFormatter hexFormatter = new HexFormatter();

        /// <summary>
        /// Data decoded with the system default encoding; the text searcher runs over this string,
        /// and its hit offsets are then treated as byte offsets.
        /// </summary>
        private string originalText;
        private byte[] originalData;
        /// <summary>
        /// Set by PageUp and PageDown so that the next SelectionChanged snaps the caret back onto a
        /// byte after the base editor has scrolled.
        /// </summary>
        private bool pageChanged;
        /// <summary>
        /// Caret state shared by every navigation and search method. It is a struct held in a
        /// field, so the helpers update it in place and each conversion overwrites what the last
        /// one left.
        /// </summary>
        private CaretPositionInfo caretPos;
        /// <summary>
        /// Length of the last data set, used by GotoOffset to reject offsets past the end; it is
        /// zero for null data, so then every offset is rejected.
        /// </summary>
        private int lastDataLength;

        /// <summary>
        /// Hits returned since the last ResetSearch. Zero makes PerformSearch start both searchers
        /// afresh, and on a miss it decides between NotFound and BoundPassed.
        /// </summary>
        private int occurrences;
        /// <summary>
        /// True while FindNext runs, so the selection changes it makes don't restart the search
        /// from the new caret.
        /// </summary>
        private bool inMarkProcess;
        private FindReplaceUtils textSearcher;
        /// <summary>
        /// Byte-pattern searcher; null when the Text option is set, the pattern isn't valid hex or
        /// there is no data.
        /// </summary>
        private FindTextHexEngine findEngine;
        private FindReplaceOptions searchOptions;

        public HexEditor() {
            WinUtils.FixFPU();
            Font = new Font(VisualStyleConstants.FontMonotype.FontFamily, 10, FontStyle.Regular);
            BorderStyle = EditBorderStyle.None;
            ReadOnly = true;

            // reset all selection options which cases selection becomes editable
            Selection.Options &= (~SelectionOptions.Editable);
            Selection.AllowedSelectionMode = AllowedSelectionMode.Stream;
            MouseUp += new MouseEventHandler(HexEditor_MouseUp);
            this.KeyDown += new KeyEventHandler(editor_KeyDown);
            this.SelectionChanged += new EventHandler(this.HexEditor_SelectionChanged);
            this.VisibleChanged += new EventHandler(HexEditor_VisibleChanged);

            // Set popup menu
            PopupMenu = ServiceManager.CommandBars["PopupPlainTextEditor"];

            // The formatter reports back through these events, and the view's Text is replaced
            // only from them, never directly from Data.
            hexFormatter.DataFormatDone += new EventHandler(DataFormatted);
            hexFormatter.PageFormatDone += new EventHandler(PageFormatted);
            base.TextChanged += new EventHandler(HexEditor_TextChanged);
        }

        #region [ ILangEditor ]
        public bool IsEmpty {
            get {
                // A line list that isn't an IStringListEx counts as empty.
                var lines = this.Lines as IStringListEx;
                return lines == null || lines.IsEmpty;
            }
        }
        #endregion

        public int Offset {
            // Returns the caret's byte index in the data, not a character offset in the view; the
            // setter goes through GotoOffset, which ignores values outside the data.
            get { return caretPos.byteOffset; }
            set { GotoOffset(value); }
        }

        public object Data {
            get { return originalData; }
            set {
                var data = value as byte[];
                originalText = (data != null) ? System.Text.Encoding.Default.GetString(data) : string.Empty;
                this.originalData = data;
                // Restart the caret at the first byte and first hex digit before the new data is
                // formatted.
                caretPos.Init();
                if (data != null)
                    lastDataLength = data.Length;
                else
                    lastDataLength = 0;
                // Formatting finishes later through DataFormatted, which installs the text; a null
                // array is passed to the formatter as well.
                hexFormatter.Format(data);
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        #region [ ICommandTarget ]
        public string ShortcutContext {
            get { return null; }
        }

        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update) {
        }

        public CommandStatus UpdateCommand(ICommand command, object instance) {
            // Copy is enabled only when there is a selection. Cut and Paste are disabled and
            // hidden since the view is read-only, and any other command is left Unhandled for
            // other targets.
            if (command.Name == "Copy")
                command.Enabled = !this.Selection.IsEmpty;
            else if (command.Name == "Cut" || command.Name == "Paste")
                command.Enabled = command.Visible = false;
            else
                return CommandStatus.Unhandled;
            return CommandStatus.Handled;
        }

        public CommandStatus InvokeCommand(ICommand command, object instance) {
            if (command.Name == "Copy") {
                this.Selection.Copy();
            } else
                return CommandStatus.Unhandled;

            return CommandStatus.Handled;
        }

        #endregion

        #region [ IFindReplaceHandler ]
        public override FindReplaceOperations SupportedOperations {
            get { return FindReplaceOperations.Find | FindReplaceOperations.MarkAll; }
        }

        public override string DocumentView {
            get { return null; }
        }
        public override Guid EditorFactoryId {
            get { return Guid.Empty; }
        }
        public override ITargetSelection TargetSelection {
            get { return this; }
        }

        public override bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results) {
            return false;
        }

        /// <summary>
        /// Starts a new search from the byte under the current selection and returns the first hit
        /// through FindNext.
        /// </summary>
        public override bool Find(IFindReplaceParameters parameters) {
            byte[] pattern = null;
            findEngine = null;
            occurrences = 0;
            searchOptions = parameters.Options;

            // The pattern is searched as bytes only when the Text option is off; GetBinaryData
            // returns null for anything that isn't pairs of hex digits, which leaves the text
            // search alone.
            if ((searchOptions & FindReplaceOptions.Text) == 0)
                if ((pattern = GetBinaryData(parameters.Pattern)) != null && originalData != null)
                    findEngine = new FindTextHexEngine(originalData, pattern, searchOptions);

            // The text searcher is always built, so a pattern such as 4142 is also matched as
            // literal characters in the decoded text.
            textSearcher = new FindReplaceUtils(parameters, originalText);

            GetCaretPosByCharOffset();
            ResetSearch(caretPos.byteOffset);

            return FindNext();
        }

        public override bool FindNext() {
            // Marks the search as running so that HexEditor_SelectionChanged leaves the search
            // position alone while the hit is selected.
            inMarkProcess = true;
            try {
                ClearSelectionStyles();
                ITextAddress address = PerformSearch();
                if (address != null) {
                    // Begin Process address
                    caretPos.byteOffset = address.StartOffset;
                    GetCaretPosByByteOffset();

                    Point start = new Point(caretPos.hexColumn, caretPos.row);

                    // A zero-length hit is widened to one byte so the span is not empty.
                    if (address.StartOffset == address.EndOffset) address.EndOffset++;
                    caretPos.byteOffset = address.EndOffset;
                    GetCaretPosByByteOffset();

                    // The end column is one before the first byte past the match, so it falls
                    // inside the last matched byte or the gap after it.
                    Point end = new Point(caretPos.hexColumn - 1 /*'-1' return correct behavior*/, caretPos.row);

                    address.TextSpan = new TextSpan(start, end);
                    // End

                    SetSelection(address);
                    occurrences++;
                    return true;
                } else {
                    // A miss after earlier hits means the search passed its bound, while a miss
                    // with none means nothing was found. Either way, the next call starts over
                    // from the text searcher's start offset.
                    textSearcher.ProcessResult(occurrences > 0 ? SearchStatus.BoundPassed : SearchStatus.NotFound);
                    ResetSearch(textSearcher.StartOffset);
                    return false;
                }
            } finally {
                inMarkProcess = false;
            }
        }

        public override int MarkAll(IFindReplaceParameters parameters, bool clearPrevious) {
            return 0;
        }

        public override bool ReplaceCurrent(IFindReplaceParameters parameters) {
            return false;
        }

        public override int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results) {
            return 0;
        }

        /// <summary>
        /// Clamps the start so it points inside the data: with a 100-character text a start of 100
        /// becomes 99, while an empty text keeps the value as given. The byte searcher's start is
        /// clamped to the last byte in the same way.
        /// </summary>
        private void ResetSearch(int startOffset) {
            occurrences = 0;
            textSearcher.StartOffset = startOffset >= originalText.Length
                ? (originalText.Length > 0 ? originalText.Length - 1 : startOffset)
                : startOffset;

            if (findEngine != null)
                findEngine.StartPosition = (originalData != null && startOffset >= originalData.Length)
                    ? originalData.Length - 1
                    : startOffset;
        }

        private ITextAddress PerformSearch() {
            ITextAddress res = null;
            ITextAddress address1 = this.textSearcher.SearchResult;
            ITextAddress address2 = this.findEngine != null ? this.findEngine.SearchResult : null;

            // первое нахождение
            if (this.occurrences == 0) {
                // On the first call both searchers fetch their first hit, and the nearer one wins.
                address1 = this.textSearcher.GetFirst();
                address2 = this.findEngine != null ? this.findEngine.GetFirst() : null;

                res = GetCorrectResult();
            }
            else if (address2 == null) {
                res = this.textSearcher.GetFirst();
            } else if (address1 == null && address2 != null) {
                res = this.findEngine.GetFirst();
            } else if (address1 != null && address2 != null) {
                // Both have hits, so advance the one whose hit was just reported, by the same
                // rules GetCorrectResult used to pick it, then pick again. Searching forward with
                // a text hit at 10 and a byte hit at 4, the byte hit was shown, so the byte
                // searcher moves on.
                if (textSearcher.BoundPassed && !findEngine.BoundPassed)
                    findEngine.GetFirst();
                else if (findEngine.BoundPassed && !textSearcher.BoundPassed)
                    textSearcher.GetFirst();
                else if ((searchOptions & FindReplaceOptions.Reverse) == 0
                    && address2.StartOffset < address1.StartOffset
                    || ((searchOptions & FindReplaceOptions.Reverse) != 0
                    && address2.StartOffset > address1.StartOffset))
                    findEngine.GetFirst();
                else
                    textSearcher.GetFirst();

                res = GetCorrectResult();
            }
            return res;
        }

        /// <summary>
        /// Chooses between the text and byte hits: a missing hit defers to the other, and a
        /// searcher that has passed its bound loses to one that hasn't.
        /// </summary>
        private ITextAddress GetCorrectResult() {
            ITextAddress address1 = this.textSearcher.SearchResult;
            ITextAddress address2 = (this.findEngine != null) ? this.findEngine.SearchResult : null;

            if (address1 == null)
                return address2;

            if (address2 == null)
                return address1;

            if (this.textSearcher.BoundPassed && !this.findEngine.BoundPassed)
                return address2;

            if (this.findEngine.BoundPassed && !this.textSearcher.BoundPassed)
                return address1;

            // Otherwise take the nearer hit in the search direction; on equal offsets the text hit
            // wins.
            if ((this.searchOptions & FindReplaceOptions.Reverse) == 0)
                return (Math.Min(address1.StartOffset, address2.StartOffset) == address1.StartOffset) ? address1 : address2;
            else
                return (Math.Max(address1.StartOffset, address2.StartOffset) == address1.StartOffset) ? address1 : address2;
        }

        /// <summary>
        /// row and the two columns locate a byte in the formatted grid, and the symb offsets are
        /// the matching character offsets in the whole text. firstTetrad tells which hex digit of
        /// the byte the caret is on, and inHex which part is active.
        /// </summary>
        internal struct CaretPositionInfo {
            public void Init() {
                this.byteOffset = 0;
                this.row = 0;
                this.hexColumn = 0;
                this.txtColumn = 0;
                this.symbHexOffset = 0;
                this.symbTxtOffset = 0;
                // selCount is the selection length GotoOffset applies, which is one character.
                this.selCount = 1;
                this.firstTetrad = true;
                inHex = true;
            }
            public int byteOffset;
            public int row;
            public int hexColumn;
            public int txtColumn;
            public int symbHexOffset;
            public int symbTxtOffset;
            public int selCount;
            public bool firstTetrad;
            public bool inHex;
        }

        #endregion

        #region [ Private section ]
        // удаление выделения всех ранее отмеченных слов
        private void ClearSelectionStyles() {
            // очистка выделения всех предыдущих слов
            if (this.Source.LineStyles == null)
                return;
            // Walks backward because each removal shifts the entries after it.
            for (int i = this.Source.LineStyles.Count - 1; i >= 0; i--) {
                var style = this.Source.LineStyles[i];
                this.Source.LineStyles.RemoveLineStyle(style.Line);
            }
        }

        /// <summary>
        /// TextSpan holds hex-part coordinates only, so the text-part ranges are recomputed here
        /// from the hit's byte offsets.
        /// </summary>
        private void SetSelection(ITextAddress fullAddress) {
            Rectangle span = fullAddress.TextSpan.ToRect();
            Position = span.Location;
            // Если первая строка является последней в форматированном тексте (единственной для выбора)
            if (span.Height == 0) {
                // Создаем решением закрашиваемой области, без учета пробелов после первой и перед второй
                //  Hex - 012C 5410 0234 |34 5|5 4313 1231
                //                   |     \ |
                //           Start pos <------>Final
                AddMarker(span, TextMarkerType.SearchSelectionHex);

                // On a single row the text-part columns come from the same offsets; EndOffset is
                // the first byte after the match, so the width equals the match length.
                caretPos.byteOffset = fullAddress.StartOffset;
                GetCaretPosByByteOffset();

                Point start = new Point(caretPos.txtColumn, caretPos.row);

                caretPos.byteOffset = fullAddress.EndOffset;
                GetCaretPosByByteOffset();

                Point end = new Point(caretPos.txtColumn, caretPos.row);
                //  Txt - #%Fd@Fg.G #
                //             |    \ |
                //     Start pos <-->Final
                this.AddMarker(new Rectangle(start, new Size(end.X - start.X, end.Y - start.Y)),
                    TextMarkerType.SearchSelectionTxt);
            } else {
                // Если строк несколько
                for (int k = 0; k <= span.Height; k++) {
                    Point start, finishTxt;
                    Size formatHex, formatTxt;

                    if (k == 0) { // первая строка
                        // вычисляем координаты для отсечки пробелов после начального адреса и пробелов
                        //  из-за количества байт в строке, чтобы разместить в конце Hex - секции
                        // Текст секция не требует отсечки от адреса, т.к. в ней нет пробелов в начале и в конце
                        //  а также пробелов между символами

                        // установим курсор на первый символ выделения, чтобы определить его положения
                        caretPos.byteOffset = fullAddress.StartOffset;
                        GetCaretPosByByteOffset();
                        // для Txt - начало определено
                        finishTxt = new Point(caretPos.txtColumn, span.Y);

                        // опредилим начало Hex - выделения,  размещая курсор в конец обрабатываемой строки
                        // (с учетом последнего символа)
                        int rowByte = fullAddress.StartOffset % hexFormatter.RowBytesCount + 1;
                        // rowByte counts the bytes up to and including the start within its row,
                        // so this lands on the row's last byte. With 16 bytes per row and a start
                        // of 21, rowByte is 6 and the caret goes to 31.
                        caretPos.byteOffset = fullAddress.StartOffset + (hexFormatter.RowBytesCount - rowByte);
                        // перемещаем курсор
                        GetCaretPosByByteOffset();
                        start = new Point(span.X, span.Y);
                        // Adding 2 covers both hex digits of the last byte, and the text width
                        // adds 1 to include that byte's character.
                        formatHex = new Size(caretPos.hexColumn - start.X + 2, 0);
                        formatTxt = new Size(caretPos.txtColumn - finishTxt.X + 1, 0);
                    } else if (k == span.Height) { // последняя строка
                        // для последней строки необходимо определить конец блока выделения
                        //  - установить позицию курсора на последний обработанный symbol
                        int rowByte = fullAddress.EndOffset % hexFormatter.RowBytesCount;
                        // EndOffset minus its position in the row gives the row's first byte, for
                        // example 37 - 5 = 32 with 16 bytes per row.
                        caretPos.byteOffset = fullAddress.EndOffset - rowByte; // отсечем все символы после последнего
                        // перемещаем курсор
                        GetCaretPosByByteOffset();
                        // для Hex - начало расположено после первого не принадлежащего выделению символа
                        // для Txt - начало совпадает с найденным концом
                        start = new Point(caretPos.hexColumn, span.Y + k);
                        finishTxt = new Point(caretPos.txtColumn, span.Y + k);

                        // для формирования окна выделения необходимо сменить положение курсора
                        // для расчета размера выделения необходимо вернуться в финальную позицию строки
                        caretPos.byteOffset = fullAddress.EndOffset;
                        GetCaretPosByByteOffset();

                        // The hex part ends at the span's right edge set by FindNext, and the text
                        // part ends before the character of EndOffset.
                        formatHex = new Size(span.Right - start.X, 0);
                        formatTxt = new Size(caretPos.txtColumn - finishTxt.X, 0);
                    } else { // между ними
                        // Hex первый символ слева направо,
                        // Txt невозможно применить форматирования Hex, предыдущая секция закончилась, но еще не равна
                        // последней строке
                        int finalCaretPos = (span.Location.Y + k + 1) * this.hexFormatter.RowBytesCount;
                        caretPos.byteOffset = finalCaretPos;

                        GetCaretPosByByteOffset();
                        start = new Point(caretPos.hexColumn, span.Y + k);
                        finishTxt = new Point(caretPos.txtColumn, span.Y + k);
                        // The row's last byte gives the far edge, and adding 2 again spans both of
                        // its digits.
                        caretPos.byteOffset = finalCaretPos + hexFormatter.RowBytesCount - 1;
                        GetCaretPosByByteOffset();

                        formatHex = new Size(caretPos.hexColumn - start.X + 2, 0);
                        formatTxt = new Size(caretPos.txtColumn - finishTxt.X, 0);
                    }
                    AddMarker(new Rectangle(start, formatHex), TextMarkerType.SearchSelectionHex);
                    AddMarker(new Rectangle(finishTxt, formatTxt), TextMarkerType.SearchSelectionTxt);
                }
            }
        }
        // Помещает маркер на заданные координаты.
        //  span - бъемлющий прямоугольник, в который входит найденная последовательность
        private void AddMarker(Rectangle span, TextMarkerType markerType) {
            // Looks up the style by the marker type's name and applies it from the rectangle's
            // top-left to its bottom-right corner; a zero height keeps the range on one row.
            int index = LineStyles.IndexOfName(markerType.ToString());
            Source.LineStyles.SetLineStyle(new QWhale.Common.Range(span.Location,
                    new Point(span.Right, span.Bottom)), 1, index);
        }
        #endregion

        #region [ Events ]
        bool ITargetSelection.IsEmpty {
            get { return true; }
        }

        protected override void Dispose(bool disposing) {
            // Detaches every handler hooked in the constructor, then disposes the formatter.
            if (disposing) {
                MouseUp -= HexEditor_MouseUp;
                this.KeyDown -= this.editor_KeyDown;
                SelectionChanged -= HexEditor_SelectionChanged;
                VisibleChanged -= HexEditor_VisibleChanged;
                base.TextChanged -= HexEditor_TextChanged;
                hexFormatter.DataFormatDone -= DataFormatted;
                hexFormatter.PageFormatDone -= PageFormatted;
                hexFormatter.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Collapses the selection to a caret at a character offset in the formatted text.
        /// </summary>
        private void MoveToChar(int position) {
            this.Selection.Clear();
            this.Selection.SelectionStart = position;
            this.Selection.SelectionLength = 0;
        }
        //Расчет положения курсора в окне форматированных данный по значению смещения в массиве исходных данных
        private void GetCaretPosByByteOffset() {
            byte rowWidth = hexFormatter.RowWidth;

            caretPos.row = (int)Math.Floor((double)caretPos.byteOffset / hexFormatter.RowBytesCount);
            int leftOverBytes = caretPos.byteOffset % hexFormatter.RowBytesCount;

            // Each byte takes two digits plus SpacesBetweenBytes, and after every ColumnBytesCount
            // bytes the gap widens to SpacesBetweenHexCols. Say a row holds 16 bytes, 4 per
            // column, with an 8-wide address, 2 spaces after it, 0 between bytes and 1 between
            // columns. Offset 21 then gives row 1, 5 bytes before it in the row, and hexColumn 10
            // + 4*2 + 1 + 2 = 21.
            caretPos.hexColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress;
            for (byte index = 0; index < leftOverBytes;) {
                caretPos.hexColumn += 2 + hexFormatter.SpacesBetweenBytes;
                if ((index = (byte)(index + 1)) % hexFormatter.ColumnBytesCount == 0)
                    caretPos.hexColumn += hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes;
            }

            // The text part holds one character per byte, so its column is where that part starts
            // plus the byte's index in the row.
            caretPos.txtColumn = hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress
                + hexFormatter.HexPartWidth + leftOverBytes;
            // The linear offsets assume each formatted row is RowWidth characters long; a caret on
            // the second hex digit sits one character further.
            caretPos.symbHexOffset = rowWidth * caretPos.row + caretPos.hexColumn + (caretPos.firstTetrad ? 0 : 1);
            caretPos.symbTxtOffset = rowWidth * caretPos.row + caretPos.txtColumn;
        }
        //Расчет положения курсора в окне исходных данный по значению смещения в окне форматированных данный
        private void GetCaretPosByCharOffset() {
            byte rowWidth = hexFormatter.RowWidth;

            // Maps the selection start back to a byte; byteInRow is really the character column
            // within the row.
            caretPos.row = (int)Math.Floor((double)this.Selection.SelectionStart / rowWidth);
            int byteInRow = this.Selection.SelectionStart % rowWidth;

            // A caret in the address snaps to the row's first byte, on its first digit.
            if (byteInRow < hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress) {
                caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;
                caretPos.inHex = true;
                caretPos.firstTetrad = true;
                return;
            } else if (byteInRow < rowWidth - hexFormatter.TxtPartWidth) { // in hex
                caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount;

                // The walk counts characters from where the hex part starts. hByteChar is the
                // position within a byte's 2 + SpacesBetweenBytes characters, and tmpIndex counts
                // the bytes passed in the current column. A full column skips its extra gap and
                // adds its bytes to byteOffset. With the layout from GetCaretPosByByteOffset,
                // column 21 gives 16 + 4 + 1 = 21 on the first digit.
                byte index = (byte)(hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress);
                byte tmpIndex = 0;
                // подсчет количества символов в Hex-секции
                int hByteChar = -1;
                while (index <= byteInRow) {
                    if (++hByteChar == (2 + hexFormatter.SpacesBetweenBytes)) {
                        ++tmpIndex;
                        hByteChar = 0;
                    }
                    caretPos.firstTetrad = hByteChar == 0;

                    if (tmpIndex == hexFormatter.ColumnBytesCount) {
                        index += (byte)(hexFormatter.SpacesBetweenHexCols - hexFormatter.SpacesBetweenBytes);
                        caretPos.byteOffset += tmpIndex;
                        tmpIndex = 0;
                        hByteChar = -1;
                    } else ++index;
                }
                caretPos.byteOffset += tmpIndex;
                caretPos.inHex = true;
                return;
            } else { // in text
                // In the text part, the column minus the widths before that part is the byte's
                // index in the row.
                caretPos.byteOffset = caretPos.row * hexFormatter.RowBytesCount + byteInRow;
                caretPos.byteOffset -= hexFormatter.AddressWidth + hexFormatter.SpacesAfterAddress
                    + hexFormatter.HexPartWidth;
                caretPos.inHex = false;
                return;
            }
        }
        //Переопределение местонахождения курсора в окне исходных данных по смещению в окне форматированных данный
        private void GotoOffset(int offset) {
            // Out-of-range offsets are ignored, which also stops the arrow keys at the first and
            // last byte.
            if (offset < 0 || offset >= lastDataLength)
                return;
            caretPos.byteOffset = offset;
            GetCaretPosByByteOffset();
            // Focuses the editor and selects one character on the active side, either the current
            // hex digit or the byte's text character.
            this.Select();
            this.Selection.Clear();
            this.Selection.SelectionStart = caretPos.inHex ? caretPos.symbHexOffset : caretPos.symbTxtOffset;
            this.Selection.SelectionLength = caretPos.selCount;
        }

        private void editor_KeyDown(object sender, KeyEventArgs e) {
            // Navigation is done here in byte terms and the base editor's handling is suppressed;
            // keys not listed below are passed on.
            e.Handled = true;
            switch (e.KeyData) {
                case Keys.Up:
                    GotoOffset(caretPos.byteOffset - hexFormatter.RowBytesCount);
                    break;
                case Keys.Down:
                    GotoOffset(caretPos.byteOffset + hexFormatter.RowBytesCount);
                    break;
                case Keys.Left:
                    // In the hex part Left steps one digit: from a first digit it goes to the
                    // previous byte's second digit, and from a second digit to the same byte's
                    // first.
                    if (caretPos.inHex && !e.Control) {
                        caretPos.firstTetrad = !caretPos.firstTetrad;
                        int pos = caretPos.byteOffset;
                        int dec = caretPos.firstTetrad ? 0 : 1;
                        GotoOffset(pos - dec);
                        break;
                    } else if (caretPos.inHex)
                        caretPos.firstTetrad = true;
                    GotoOffset(caretPos.byteOffset - 1);
                    break;
                case Keys.Right:
                    if (caretPos.inHex && !e.Control) {
                        // Right from a first digit stays on the byte at its second digit, and from
                        // a second digit it moves to the next byte's first.
                        caretPos.firstTetrad = !caretPos.firstTetrad;
                        GotoOffset(caretPos.byteOffset + (caretPos.firstTetrad ? 1 : 0));
                        break;
                    } else if (caretPos.inHex)
                        caretPos.firstTetrad = true;
                    GotoOffset(caretPos.byteOffset + 1);
                    break;
                case Keys.Tab:
                    // Tab switches between the hex and text parts on the same byte.
                    caretPos.inHex = !caretPos.inHex;
                    GotoOffset(caretPos.byteOffset);
                    break;
                case Keys.Home:
                    caretPos.byteOffset -= caretPos.byteOffset % hexFormatter.RowBytesCount;
                    GotoOffset(caretPos.byteOffset);
                    break;
                case Keys.End:
                    // End goes to the row's last byte: offset 21 with 16 bytes per row gives 21 +
                    // 16 - 5 - 1 = 31. Past the data's end, GotoOffset leaves the caret where it
                    // is.
                    GotoOffset(caretPos.byteOffset + hexFormatter.RowBytesCount - caretPos.byteOffset % hexFormatter.RowBytesCount - 1);
                    break;
                case Keys.PageUp:
                case Keys.PageDown:
                    // Page keys leave scrolling to the base editor; the selection is collapsed to
                    // a caret, and pageChanged makes SelectionChanged snap it back to a byte
                    // afterwards.
                    this.MoveToChar(caretPos.inHex ? caretPos.symbHexOffset : caretPos.symbTxtOffset);
                    pageChanged = true;
                    e.Handled = false;
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }

        private void HexEditor_SelectionChanged(object sender, EventArgs e) {
            if (pageChanged) {
                // pageChanged is cleared before GotoOffset, whose selection change re-enters this
                // handler.
                pageChanged = false;
                bool tmpInHex = caretPos.inHex;
                int pos = Selection.SelectionStart;
                // A caret past the last character is stepped back so that it maps to a byte.
                if (pos == Text.Length && pos > 0) {
                    this.Selection.SelectionStart--;
                }
                GetCaretPosByCharOffset();
                // GetCaretPosByCharOffset sets inHex from the column, so restore the side that was
                // active before the page move.
                caretPos.inHex = tmpInHex;
                GotoOffset(caretPos.byteOffset);
            }
            // A move made outside FindNext restarts the search from the byte under the new caret.
            if (!inMarkProcess && textSearcher != null) {
                GetCaretPosByCharOffset();
                ResetSearch(caretPos.byteOffset);
            }
            // Any selection change removes the hit highlights.
            ClearSelectionStyles();
        }

        private void HexEditor_VisibleChanged(object sender, EventArgs e) {
            if (!Visible)
                hexFormatter.Format(null);
        }

        private void DataFormatted(object sender, EventArgs e) {
            // Only a finished format replaces the text; when the editor has focus, the caret goes
            // to byte 0 and focus is taken again after the text swap.
            if (hexFormatter.FormatDone) {
                Text = hexFormatter.FormattedText;
                if (Focused) {
                    GotoOffset(0);
                    Focus();
                }
            }
        }

        private void PageFormatted(object sender, EventArgs e) {
            // Shows the formatter's current text each time it reports a page, without moving the
            // caret.
            Text = hexFormatter.FormattedText;
        }

        private void HexEditor_TextChanged(object sender, EventArgs args) {
            // The view's text is set whole, so the change carries no span: every position is -1,
            // as the text editor reports a change it has no details of.
            if (this.TextChanged != null)
                this.TextChanged(sender, new TextChangedEventArgs(-1, -1, -1, -1, -1, -1, TextChangedReason));
        }

        /// <summary>
        /// Parses a pattern written as pairs of hex digits, for example 0aFF into 0x0A, 0xFF. An
        /// odd length or any non-hex pair gives null, which makes Find search as text only, while
        /// an empty pattern gives an empty array.
        /// </summary>
        private static byte[] GetBinaryData(string input) {
            if (input.Length % 2 != 0)
                return null;
            byte[] res = new byte[input.Length / 2];
            try {
                for (int i = 0; i < res.Length; i++)
                    res[i] = Byte.Parse(input.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture);
            } catch (FormatException) {
                res = null;
            } catch (ArgumentException) {
                res = null;
            }
            return res;
        }

        private void HexEditor_MouseUp(object sender, MouseEventArgs e) {
            // A plain click with no drag snaps to the byte under it and selects one character;
            // drag selections are kept as made.
            if (Selection.IsEmpty) {
                GetCaretPosByCharOffset();
                GotoOffset(caretPos.byteOffset);
            }
        }
        #endregion
    }
}
