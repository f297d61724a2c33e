/*
 * Checks whether a module Guid is registered, and loads the IModule for that Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.Shell {
    [Guid("58F7F1CA-3080-4568-A29D-3FCC872E6E00")]
    public interface IModuleManager {
        bool IsModuleRegistered(Guid moduleId);
        IModule LoadModule(Guid moduleId);
    }
}
