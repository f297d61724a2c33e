/*
 * Read-only inputs that IDebugger.Start receives: the debugger id, container, editor factory,
 * document and its moniker, first step, unit and target types, and SQL text.
 */
using System;

namespace Devart.Shell.Debugger
{
    public interface IDebugContext
    {
        Guid DebuggerId { get; }

        IIocContainer Container { get; }

        Guid EditorFactoryId { get; }

        string DocumentMoniker { get; }

        StepKind InitialStep { get; }

        UnitType UnitType { get; }

        DebugTargetType TargetType { get; }

        IDocument Document { get; }

        string SqlText { get; }
    }
}
