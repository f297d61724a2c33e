/*
 * Holds one script action as a mutable bundle: an integer type and subtype, the object model it
 * concerns, an optional warning list and an untyped data payload. The shorter constructors chain
 * into the five-argument one, which sets every property.
 */
using Devart.SytaTor.Repository;
using System;
using System.Collections.Generic;

namespace Devart.SytaTor.DbObjectModels.Controllers
{
    public class ModelScriptAction : IScriptAction
    {
        /// <summary>
        /// Leaves SubType at 0 and both Warnings and Data null, so readers of this action see those
        /// defaults.
        /// </summary>
        public ModelScriptAction(int type, IDbObjectModel model) : this(type, 0, model, null, null)
        {
        }

        /// <summary>
        /// Warnings stay null here; attaching warnings needs the five-argument constructor.
        /// </summary>
        public ModelScriptAction(int type, int subType, IDbObjectModel model, object data) : this(type, subType, model, null, data)
        {
        }

        public ModelScriptAction(int type, int subType, IDbObjectModel model, IList<WarningInfo> warnings, object data)
        {
            Type = type;
            SubType = subType;
            Model = model;
            Warnings = warnings;
            Data = data;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _Type;

        public int Type { get => _Type; set => _Type = value; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _SubType;

        public int SubType { get => _SubType; set => _SubType = value; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IDbObjectModel _Model;

        public IDbObjectModel Model { get => _Model; set => _Model = value; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IList<WarningInfo> _Warnings;

        public IList<WarningInfo> Warnings { get => _Warnings; set => _Warnings = value; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private object _Data;

        public object Data { get => _Data; set => _Data = value; }
    }
}
