/*
 * Describes one debugger call-stack frame by pairing a document context with frame info and its
 * stack depth. Name chooses a display label in order of preference: the document's short title,
 * then the unit name, then the module name.
 */
using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	public class StackFrame : IStackFrame
	{
		public StackFrame(DocumentContext context, FrameInfo info, int depth)
		{
			DocumentContext = context;
			Info = info;
			StackDepth = depth;
		}

		public IDocumentContext DocumentContext { get; private set; }
		public FrameInfo Info { get; private set; }

		public string Name
		{
			get
			{
				string currentDocument = DocumentContext.Document;
				// A document name ending in ')' skips the document lookup; for example "pkg(body)"
				// falls through to the unit name.
				if (currentDocument.Length > 0 && currentDocument[currentDocument.Length - 1] != ')')
					return (ServiceManager.Documents.FindDocument(currentDocument) as Shell.DocumentHistory.IStorableDocument)?.ShortTitle ?? currentDocument;
				if (Info.UnitName != null && !string.IsNullOrEmpty(Info.UnitName))
					return Info.UnitName;

				return Info.ModuleName;
			}
		}
		public int StackDepth { get; private set; }
	}
}
