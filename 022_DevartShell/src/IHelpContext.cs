/*
 * Models a help context as keywords plus optional nested sub-contexts, with a dirty flag, a
 * priority, and Update paired with an Updated event. IHelpContextProvider hands one out.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell {
    public interface IHelpContext {
        IList<HelpKeyword> Keywords { get; }
        bool HasSubContexts { get; }
        IList<IHelpContext> SubContexts { get; }
        bool IsDirty { get; set; }
        HelpContextPriority Priority { get; set; }

        void Update();
        event EventHandler Updated;
    }

    public interface IHelpContextProvider { IHelpContext HelpContext { get; } }
}
