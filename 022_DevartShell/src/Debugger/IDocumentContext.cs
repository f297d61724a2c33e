/*
 * Where a stack frame's code sits: document name, editor factory Guid, and source and statement
 * ranges as Rectangles.
 */
using System;
using System.Drawing;

namespace Devart.Shell.Debugger
{
    public interface IDocumentContext
    {
        string Document { get; }

        Guid EditorFactoryId { get; }

        Rectangle SourceRange { get; }

        Rectangle StatementRange { get; }
    }
}
