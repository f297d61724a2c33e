/*
 * Processor architectures with implicit values: Unknown 0, X86 1, X64 2, IA64 3.
 */
namespace Devart.Shell.Common.Utils;

public enum ProcessorArchitecture
{
    Unknown, X86, X64, IA64
}
