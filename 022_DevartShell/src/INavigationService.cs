/*
 * Registers navigable targets and returns the list of those associated with a given
 * NavigationPath.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.Shell {
    [Guid("D2EED135-55FF-4620-8DD4-528C5458808F")]
    public interface INavigationService {
        void RegisterNavigable(INavigable navigable);
        IList<INavigable> GetNavigables(NavigationPath path);
    }    
}
