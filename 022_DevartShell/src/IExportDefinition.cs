/*
 * Describes one export by its contract, type, assembly, container Guid and code base, plus a
 * property bag read through a typed GetProperty.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell {
    public interface IExportDefinition {
        string Contract { get; }
        string Type { get; }
        string Assembly { get; }
        Guid ContainerId { get; }
        string CodeBase { get; }
        IDictionary<string, object> Properties { get; }
        TValue GetProperty<TValue>(string name);
    }
}
