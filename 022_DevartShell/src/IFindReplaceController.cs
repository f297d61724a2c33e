/*
 * Exposes find/replace parameters and raises ContextChanged when the context changes.
 */
using System;

namespace Devart.Shell
{
    public interface IFindReplaceController
    {
        IFindReplaceParameters Parameters { get; }

        event EventHandler ContextChanged;
    }
}
