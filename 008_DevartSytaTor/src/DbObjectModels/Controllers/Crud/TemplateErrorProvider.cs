using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Antlr.Runtime;
using Antlr4.StringTemplate;
using Antlr4.StringTemplate.Misc;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	public class TemplateErrorInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m_templateName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_linePosition;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_columnPosition;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m_message;
		public TemplateErrorInfo(string templateName, string message)
		{
			TemplateName = templateName;
			Message = message;
			LinePosition = 0;
			ColumnPosition = -1;
		}
		internal TemplateErrorInfo(TemplateCompiletimeMessage message)
		{
			TemplateName = message.SourceName;
			LinePosition = 0;
			ColumnPosition = -1;
			IToken token = message.Token;
			if (token != null)
			{
				LinePosition = token.Line;
				ColumnPosition = token.CharPositionInLine;
				IToken templateToken = message.TemplateToken;
				if (templateToken != null && !templateToken.InputStream.Equals(token.InputStream))
				{
					int shift = 1;
					if (templateToken.Type == 5 || templateToken.Type == 6)
					{
						shift = 2;
					}
					LinePosition += templateToken.Line - 1;
					ColumnPosition += templateToken.CharPositionInLine + shift;
				}
			}
			// Error.Message is a format string that is filled with Arg and Arg2.
			Message = string.Format(message.Error.Message, message.Arg, message.Arg2);
		}
		internal TemplateErrorInfo(TemplateGroupCompiletimeMessage message)
		{
			TemplateName = message.SourceName;
			LinePosition = 0;
			ColumnPosition = -1;
			IToken token = message.Token;
			// With no token, the position comes from the cause, cast to RecognitionException; with
			// neither, the no-position defaults stay.
			if (token == null)
			{
				//NOTE: cause could be null in TemplateGroupCompiletimeMessage
				RecognitionException cause = (RecognitionException)message.Cause;
				if (cause != null)
				{
					LinePosition = cause.Line;
					ColumnPosition = cause.CharPositionInLine;
				}
			}
			else
			{
				LinePosition = token.Line;
				ColumnPosition = token.CharPositionInLine;
			}

			Message = string.Format(message.Error.Message, message.Arg, message.Arg2);
		}
		/// <summary>
		/// The position always starts from the cause; only template token type 5 uses a shift of 2
		/// here.
		/// </summary>
		internal TemplateErrorInfo(TemplateLexerMessage message)
		{
			TemplateName = message.SourceName;
			var cause = (RecognitionException)message.Cause;
			LinePosition = cause.Line;
			ColumnPosition = cause.CharPositionInLine;
			IToken templateToken = message.TemplateToken;
			if (templateToken != null)
			{
				int shift = 1;
				if (templateToken.Type == 5)
				{
					shift = 2;
				}
				LinePosition += templateToken.Line - 1;
				ColumnPosition += templateToken.CharPositionInLine + shift;
			}
			// Unlike the compile-time forms, this formats the error with the message's own Message
			// text.
			Message = string.Format(message.Error.Message, message.Message);
		}
		internal TemplateErrorInfo(TemplateRuntimeMessage message)
		{
			TemplateName = "runtime";
			LinePosition = 0;
			ColumnPosition = -1;
			Message = message.ToString();
		}
		internal TemplateErrorInfo(TemplateMessage message)
		{
			TemplateName = "runtime";
			LinePosition = 0;
			ColumnPosition = -1;
			Message = message.ToString();
		}
		public string TemplateName
		{
			get => m_templateName;
			set => m_templateName = value;
		}
		public int LinePosition
		{
			get => m_linePosition;
			private set => m_linePosition = value;
		}
		public int ColumnPosition
		{
			get => m_columnPosition;
			private set => m_columnPosition = value;
		}
		public string Message
		{
			get => m_message;
			private set => m_message = value;
		}
		internal bool HasPosition
		{
			get { return LinePosition != 0 || !(ColumnPosition == -1); }
		}
	}
}

namespace Devart.SytaTor
{
	class TemplateErrorProvider
		: ITemplateErrorProvider
	{
		private List<TemplateErrorInfo> m_errors;
		public TemplateErrorProvider()
		{
			this.m_errors = new List<TemplateErrorInfo>();
		}
		/// <summary>
		/// Yields lazily by index and rereads Count on each step, so errors added during
		/// enumeration are also yielded.
		/// </summary>
		public IEnumerable<TemplateErrorInfo> Errors
		{
			get
			{
				var errors = this.m_errors;
				for (int i = 0; i < errors.Count; i++)
				{
					var item = errors[i];
					yield return item;
				}
			}
		}
		public void TemplateError(TemplateErrorInfo msg)
		{
			this.m_errors.Add(msg);
		}
		/// <summary>
		/// Tests for the template form first, then the group form, then falls back to the general
		/// constructor.
		/// </summary>
		public void CompiletimeError(TemplateMessage msg)
		{
			var info = msg as TemplateCompiletimeMessage;
			if (info != null)
			{
				this.m_errors.Add(new TemplateErrorInfo(info));
				return;
			}
			
			var info2 = msg as TemplateGroupCompiletimeMessage;
			if (info2 != null)
			{
				this.m_errors.Add(new TemplateErrorInfo(info2));
				return;
			}

			this.m_errors.Add(new TemplateErrorInfo(msg));
		}
		/// <summary>
		/// Lexer messages carry a cause that gives their position; other internal errors are
		/// recorded without a position.
		/// </summary>
		public void InternalError(TemplateMessage msg)
		{
			var info = msg as TemplateLexerMessage;
			if (info != null)
			{
				this.m_errors.Add(new TemplateErrorInfo(info));
				return;
			}

			this.m_errors.Add(new TemplateErrorInfo(msg));
		}
		/// <summary>
		/// IO errors always use the general, position-less form.
		/// </summary>
		public void IOError(TemplateMessage msg)
		{
			this.m_errors.Add(new TemplateErrorInfo(msg));
		}
		public void RuntimeError(TemplateMessage msg)
		{
			var info = msg as TemplateRuntimeMessage;
			if (info != null)
			{
				this.m_errors.Add(new TemplateErrorInfo(info));
				return;
			}
			this.m_errors.Add(new TemplateErrorInfo(msg));
		}
	}
}
