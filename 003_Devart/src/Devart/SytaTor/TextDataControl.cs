using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor.DataEditor;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor
{ // class
  /// <summary>
  /// Read-only text view of query results. Rows are formatted on a background thread into a buffer
  /// that is flushed to the UI thread in batches.
  /// </summary>
  public class TextDataControl : 
    UserControl,
    IClipboardUser,
    ICommandTarget
	{ // class

		private ITextEditor _textEditor;
		private long _lastFlushMs;
    private DataEditorTableAdapter _adapter;
    private DataFormatter _dataFormatter;
    private int _displayedBytesCount = 0;
    // auto-reset (in their default state - signalled)
    AutoResetEvent _activityStoppedEvent = new AutoResetEvent(true);
    // запрет вывода страниц большого объема. 100 мб информации последние 100 мб на экран вывести можно по требованию пользователя
    private bool _allow;
    private bool _activated = true;
    // формируется форматированный ответ
    private readonly StringBuilder _builder = new StringBuilder();

		public TextDataControl() : base()
		{ // TextDataControl
			_textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.Sql);
			_textEditor.ReadOnly = true;

			if (_textEditor.IsPropertySupported("Inplaced"))
				_textEditor.SetProperty("Inplaced", true);
			if (_textEditor.IsPropertySupported("BorderVisible"))
				_textEditor.SetProperty("BorderVisible", false);
			if (_textEditor.IsPropertySupported("GutterVisible"))
				_textEditor.SetProperty("GutterVisible", false);
			if (_textEditor.IsPropertySupported("AllowBookmarks"))
				_textEditor.SetProperty("AllowBookmarks", false);
			if (_textEditor.IsPropertySupported("DrawLineModifiers"))
				_textEditor.SetProperty("DrawLineModifiers", false);

			if (_textEditor.IsPropertySupported("Font"))
				{ // if
				WinUtils.FixFPU(); // # 107380 
                var font = new Font(VisualStyleConstants.FontMonotype.FontFamily, 10, FontStyle.Regular, GraphicsUnit.Point);
				_textEditor.SetProperty("Font", font);
				} // if

			if (_textEditor.IsPropertySupported("AllowSplit"))
				_textEditor.SetProperty("AllowSplit", false);

      Control control = (Control) _textEditor;
			SuspendLayout();
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			ResumeLayout();

			Application.Idle += Application_Idle;
			Disposed += (s, e) => { Application.Idle -= Application_Idle; _activityStoppedEvent.Set(); };
		} // TextDataControl

    /// <summary>
    /// Idle releases a reader that is waiting on a full buffer, and allows a time-based flush again
    /// after TextOut has cleared _activated.
    /// </summary>
    private void Application_Idle(object sender, EventArgs e)
    { // Application_Idle
      _activityStoppedEvent.Set();
      _activated = true;
    } // Application_Idle

    // Size of displayed and pending output in bytes.
    private int OutputSize
    { // OutputSize
      // Counts characters as two bytes each. For example, 40,000 shown plus 10,000 pending
      // characters gives 100,000.
      get { return (_displayedBytesCount + _builder.Length) * 2; }
    } // OutputSize

    /// <summary>
    /// очистка усех результатов
    /// </summary>
    public void Clear()
    { // Clear
      // Capacity 0 releases the buffer memory, not just its contents.
      _builder.Capacity = 0;
      _textEditor.Text = string.Empty;

      _displayedBytesCount = 0;
      _allow = false;
    } // Clear

    /// <summary>
    /// Runs on a worker thread. It returns the number of rows read, including a partial count when
    /// cancelled, and throws OperationCanceledException if the user declines very large output.
    /// </summary>
    public int ReadResultSet(DbDataReader reader, IAsyncSqlOperation sqlExecutor)
    { // ReadResultSet
      _adapter = 
        Devart.Shell.IocContainerExtentions.Resolve<DataEditorTableAdapter>(
            Devart.Shell.ServiceManager.GetContainer(
                sqlExecutor.ConnectionSupport.Provider)
        );

      _dataFormatter = _adapter.CreateDataFormatter(
          reader
          , (Encoding)sqlExecutor.ConnectionSupport.GetProperty("Encoding")
      );

      bool showRowNumbers = (bool)ServiceManager.Options.GetValue("DataEditor", "ShowNumbersInIndicator");

      _dataFormatter.ShowRowNumbers = showRowNumbers;

      // Starts the 300 ms flush timer from the beginning of this result set.
      _lastFlushMs = Environment.TickCount;

      _builder.Length = 0;

      // формируем и выводим в буфер форматированную шапку - имена полей
      _builder.AppendLine(_dataFormatter.FormatHeader());

      var recordCount = 0;

      while (reader.Read())
      { // while
        FormatRecord(reader);
        recordCount++;

        if (sqlExecutor.CancelRequested)
          break;
      } // while

      _builder.AppendLine();
      _builder.AppendLine(string.Format(SR.FetchResult, recordCount));
      _builder.AppendLine();

      // дообавляем в вывод все что не успели
      Flush();

      return recordCount;

    } // ReadResultSet

    // Displays current result text.
    public void Flush()
    { // Flush
      SafeOutput(_builder.ToString());
      _displayedBytesCount += _builder.Length;
      _builder.Length = 0;
    } // Flush

    // Displays the text in the UI thread.
    // # 50701
    private void SafeOutput(string resultText)
    { // SafeOutput
      if (!IsDisposed)
        Invoke(new Action<string>(TextOut), resultText);
      _lastFlushMs = Environment.TickCount;
    } // SafeOutput

    /// <summary>
    /// Flushes at most every 300 ms, and only after the UI has gone idle since the last output.
    /// Otherwise the buffer grows until it holds 262144 characters, and the worker then blocks
    /// until the UI is idle.
    /// </summary>
    private void FormatRecord(DbDataReader reader)
    { // FormatRecord
      SuspendIfTooBig();

      _builder.AppendLine(_dataFormatter.FormatRecord());

      // Math.Abs tolerates Environment.TickCount wrapping past int.MaxValue to negative values.
      if (Math.Abs(Environment.TickCount - _lastFlushMs) > 300 && _activated)
        Flush();
      else
        { // else
        if (_builder.Length > 262144) // if builder length is 0.25 mb then wait for buffer and clear it.
          { // if
          // auto pause
          _activityStoppedEvent.WaitOne();
          Flush();
          } // if
        } // else
    } // FormatRecord

    // остановить вывод при больших объемах + предупреждение на количество получаемых строк
    private void SuspendIfTooBig()
    { // SuspendIfTooBig
      // 104857600 is 100 MB by the OutputSize estimate. The user is asked only once; after
      // consent, _allow stays true until Clear.
      if (OutputSize > 104857600)
        { // if
        MethodInvoker mi = TooMuchData;
        if (!_allow)
          { // if
          // The question must be shown on the UI thread; from the worker it is marshalled with
          // Invoke.
          if (InvokeRequired)
            Invoke(mi);
          else
            mi.DynamicInvoke();
          } // if
        if (!_allow)
          throw new OperationCanceledException(); 
        } // if
    } // SuspendIfTooBig

 #region IClipboardUser Members

    bool IClipboardUser.CanCopy
      { // CanCopy
      get { return !string.IsNullOrEmpty(_textEditor.SelectedText); }
      } // CanCopy

    bool IClipboardUser.CanCut
      { // CanCut
      get { return false; }
      } // CanCut

    bool IClipboardUser.CanPaste
      { // CanPaste
      get { return false; }
      } // CanPaste

    void IClipboardUser.Copy()
    { // Copy
			Clipboard.SetText(_textEditor.SelectedText);
    } // Copy

    void IClipboardUser.Cut()
    { // Cut
    } // Cut

    void IClipboardUser.Paste()
    { // Paste
    } // Paste

 #endregion

 #region ICommandTarget Members

    public Shell.CommandStatus InvokeCommand(
            Shell.ICommand command,
            object instance)
    { // InvokeCommand
      if (_textEditor != null && ((Control)_textEditor).ContainsFocus)
        { // if
        return _textEditor.InvokeCommand(command, instance);
        } // if
      else
        { // else
        return Shell.CommandStatus.NotSupported;
        } // else
    } // InvokeCommand

    public Shell.CommandStatus UpdateCommand(
            Shell.ICommand command,
            object instance)
    { // UpdateCommand
      if (_textEditor != null && ((Control)_textEditor).ContainsFocus)
        { // if
        return _textEditor.UpdateCommand(command, instance);
        } // if
      else
        { // else
        return Shell.CommandStatus.NotSupported;
        } // else
    } // UpdateCommand

    public void RegisterCommandHandlers(
            string commandName,
            string commandGroup,
            CommandHandler invoke,
            CommandHandler update)
    { // RegisterCommandHandlers
    } // RegisterCommandHandlers

    public string ShortcutContext
      { get { return "DataEditor"; } }

 #endregion

    /// <summary>
    /// Clearing _activated makes FormatRecord stop time-based flushes until the next
    /// Application.Idle.
    /// </summary>
    private void TextOut(string text)
    { // TextOut
      if (!IsDisposed)
        { // if
        _textEditor.AppendText(text);
        _activated = false;
        } // if
    } // TextOut

    /// <summary>
    /// вывод сообщения о большом объеме полученных данных
    ///</summary>
    private void TooMuchData()
    { // TooMuchData
      _allow = ServiceManager.Messages.AskQuestion(this, DataEditorSR.TooManyRows);
    } // TooMuchData
  } // class
} // class
