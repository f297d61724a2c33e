/*
 * Keeps the editor's lines in two layers. An EventStringList holds the actual text, and the
 * inherited list holds one item per line that points at that text by index. Add, AddData, Insert,
 * RemoveAt, Clear and loading change the EventStringList first and then mirror the change in the
 * inherited list. After an insertion or removal, later items are re-numbered so each still points
 * at its own line. Text queries, locks and change events go to the EventStringList, while parse
 * state stays on the items, and the constructor and Clear both leave one blank line.
 */
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using QWhale.Editor.TextSource;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Devart.Shell;
using QWhale.Editor;
using QWhale.Syntax;

namespace Devart.Shell.LanguageService
{
    public sealed class CustomTextStrings : TextStrings, IStringListEx, IColorizableStringItems
    {
        #region Constructors

        public CustomTextStrings(ITextSource textSource)
            : base(textSource)
        {
            _eventStringList = new EventStringList();

            // Starts with one empty line; Clear restores this same state.
            Add(string.Empty);
        }

        /// <summary>
        /// Copy constructor behind Clone. The chained constructor first adds an empty line, which
        /// is thrown away below when list is cleared.
        /// </summary>
        private CustomTextStrings(CustomTextStrings source) : this(source.Source)
        {
            this.Owner = source.Owner;

            // Copies the source's members, so the clone gets its own line list and is not tied to
            // the source's list.
            this._eventStringList = (EventStringList)source._eventStringList.Clone();
            this.list.Clear();
            foreach (IStringItem item in source.list)
            {
                IStringItem result = null;
                EventStringItem _item = item as EventStringItem;
                if (_item != null)
                {
                    // For an item bound to the source's text, the index in text form makes
                    // CreateStringItem build a new EventStringItem. That item reads from this
                    // clone's own EventStringList at the same position.
                    result = CreateStringItem(_item.Index.ToString());
                }
                else
                {
                    // Any other item is copied by its string into a plain StringItem.
                    result = CreateStringItem(item.String);
                }

                // State, LexState and PrevLexState are carried over so the clone keeps the
                // source's parse state. TextData is cloned into a new array, so the two lists
                // don't share it.
                result.State = item.State;
                result.LexState = item.LexState;
                result.PrevLexState = item.PrevLexState;
                if (item.TextData != null)
                {
                    result.TextData = (short[])item.TextData.Clone();
                }

                this.list.Add(result);
            }
        }
        #endregion Constructors


        #region Properties

        #region IStringListEx Members

        public ITextSourceEventsProvider Events
        {
            get { return _eventStringList; }
        }

        public int Version
        {
            get { return _eventStringList.Version; }
        }

        public bool IsEmpty
        {
            get { return _eventStringList.IsEmpty; }
        }

        public override string Text
        {
            get { return _eventStringList.Text; }
            // Writing is left to the base setter, while reading comes from the EventStringList.
            set { base.Text = value; }
        }

        public int TextLength
        {
            get { return _eventStringList.TextLength; }
        }

        #endregion

        #endregion Properties


        #region Methods

        public override void Add(string item)
        {
            int oldCount = _eventStringList.Count;

            _eventStringList.Add(item);
            base.Add(oldCount.ToString());
        }

        /// <summary>
        /// Same mapping as Add, with the colour data kept on the base item.
        /// </summary>
        protected override int AddData(string value, short[] colorData)
        {
            int oldCount = _eventStringList.Count;

            _eventStringList.Add(value);
            return base.AddData(oldCount.ToString(), colorData);
        }

        public override void Assign(ITextStrings source)
        {

        }

        public override bool LoadFile(string fileName)
        {
            // Finds the file's encoding first and passes it to the overload below.
            return LoadFile(fileName, FileUtils.GetFileEncoding(fileName));
        }

        /// <summary>
        /// Replaces every line with the file's lines. base.Clear is called instead of the override,
        /// so no extra blank line is added, and one EventStringItem is made per loaded line. Any
        /// exception yields false instead of propagating, and EndUpdate still runs.
        /// </summary>
        public override bool LoadFile(string fileName, Encoding encoding)
        {
            BeginUpdate();
            try
            {
                _eventStringList.LoadFile(fileName, encoding);
                base.Clear();
                for (int i = 0; i < _eventStringList.Count; ++i)
                {
                    this.list.Add(new EventStringItem(this._eventStringList, i));
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Empties both layers, then adds one blank line back so the list is not left empty.
        /// </summary>
        public override void Clear()
        {
            BeginUpdate();
            try
            {
                _eventStringList.Clear();
                base.Clear();

                Add(string.Empty);
            }
            finally
            {
                EndUpdate();
            }
        }

        public override IStringItem CreateStringItem(string s)
        {
            int index;
            if (!int.TryParse(s, out index))
            {
                return new StringItem(s);
            }

            return new EventStringItem(_eventStringList, index);
        }

        /// <summary>Возвращает символы перевода для заданной строки.</summary>
        /// <param name="line">Номер строки.</param>
        /// <returns>Символы перевода строки.</returns>
        public string GetLineBreak(int line)
        {
            return _eventStringList.GetLineBreak(line);
        }

        /// <summary>Возвращает смещение в строке до заданной позиции.</summary>
        /// <param name="textPos">Смещение до заданной позиции.</param>
        /// <returns>Смещение в строке.</returns>
        public int GetOffset(Point textPos)
        {
            return _eventStringList.GetOffset(textPos);
        }

        /// <summary>Возвращает фрагмент текста по заданным начальной и конечной позиции.</summary>
        /// <param name="start">Начальная позиция для запрашиваемого фрагмента текста.</param>
        /// <param name="end">Конечная позиция для запрашиваемого фрагмента текста.</param>
        /// <returns>Текстовый фрагмент.</returns>
        public string GetTextFragment(Point start, Point end)
        {
            return _eventStringList.GetTextFragment(start, end);
        }

        /// <summary>
        /// Inserts into both layers at the same position, then moves every later item one index up.
        /// Inserting at 2 into five lines leaves the old items at positions 3..5 with indexes 2..4,
        /// which become 3..5.
        /// </summary>
        public override void Insert(int index, string item)
        {
            BeginUpdate();
            try
            {
                _eventStringList.Insert(index, item);
                base.Insert(index, index.ToString());

                BumpUpIndexes(index + 1, 1);
            }
            finally
            {
                EndUpdate();
            }
        }

        public override void RemoveAt(int index)
        {
            BeginUpdate();
            try
            {
                _eventStringList.RemoveAt(index);
                base.RemoveAt(index);

                BumpUpIndexes(index, -1);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Replaces the whole text inside nested update brackets, the text source's outside this
        /// list's, closed in reverse order. The caret goes to the start, CountChanged is set and
        /// Changed(0, int.MaxValue) marks every line as changed.
        /// </summary>
        public override void SetTextAndData(string text, string data)
        {
            if (Source != null)
            {
                Source.BeginUpdate(UpdateReason.Other);
            }

            BeginUpdate();
            try
            {
                SetTextWithNoEvents(text);

                if (Source != null)
                {
                    Source.MoveTo(0, 0);
                    Source.State |= NotifyState.CountChanged;
                }

                Changed(0, int.MaxValue);
            }
            finally
            {
                EndUpdate();
                if (Source != null)
                {
                    Source.EndUpdate();
                }
            }
        }

        private void SetTextWithNoEvents(string value)
        {
            // Null or empty text leaves just the single blank line from Clear.
            if (string.IsNullOrEmpty(value))
            {
                Clear();
                return;
            }

            Clear();
            _eventStringList.LoadStream(new StringReader(value));

            list[0].String = _eventStringList[0];
            for (int i = 1; i < _eventStringList.Count; ++i)
            {
                list.Add(new EventStringItem(_eventStringList, i));
            }
        }

        /// <summary>
        /// Adds offset to the stored index of every item from startIndex to the end. Each such item
        /// must be an EventStringItem, or the cast throws.
        /// </summary>
        private void BumpUpIndexes(int startIndex, int offset)
        {
            for (int i = startIndex; i < Count; ++i)
            {
                EventStringItem item = (EventStringItem)list[i];
                item.Index = item.Index + offset;
            }
        }
        #endregion Methods

        #region ColorizingStringItems
        /// <summary>
        /// Holds the actual line text; a clone gets its own copy rather than sharing it.
        /// </summary>
        private readonly EventStringList _eventStringList;

        #region IStringListEx Members

        public ReadLockToken ReadLock()
        {
            return _eventStringList.ReadLock();
        }

        public WriteLockToken WriteLock()
        {
            return _eventStringList.WriteLock();
        }

        /// <summary>
        /// Reads the line without taking the read or write lock above.
        /// </summary>
        public string GetLineWithNoLock(int index)
        {
            return _eventStringList.GetLineWithNoLock(index);
        }
        #endregion

        #region IColorizableStringItems Members

        /// <summary>
        /// Does nothing without a text source. Otherwise each listed line loses SyntaxReady and is
        /// parsed again, then every edit view attached to the source is invalidated.
        /// </summary>
        public void Invalidate(IList<int> lineNumbers)
        {
            ITextSource textSource = Source;
            if (textSource == null)
            {
                return;
            }

            foreach (int line in lineNumbers)
            {
                GetItem(line).State &= ~ItemState.SyntaxReady;
                textSource.ParseString(line);
            }

            foreach (ISyntaxEdit edit in textSource.Edits)
            {
                ((IControl)edit).Invalidate();
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy has its own EventStringList and items bound to it.
            return new CustomTextStrings(this);
        }
        #endregion
        #endregion
    }
}
