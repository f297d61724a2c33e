/*
 * Identifies a module by its Guid and the name of its assembly.
 */
using System;

namespace Devart.Shell
{
    public interface IModuleInfo
    {
        Guid Id { get; }
        string AssemblyName { get; }
    }
}
