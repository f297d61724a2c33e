/*
 * Event argument types for running commands in the debugger: a cancelable one carrying the
 * command, and one carrying the command together with its database object.
 */
using System;
using System.Data;

namespace Devart.SytaTor.Debugger
{
    /// <summary>
    /// Handlers can set the inherited Cancel flag; the command itself is exposed read-only.
    /// </summary>
    internal class BeforeExecuteCommandEventArgs : System.ComponentModel.CancelEventArgs
    {
        public BeforeExecuteCommandEventArgs(IDbCommand command)
        {
            this.command = command;
        }

        private IDbCommand command;

        public IDbCommand Command
        {
            get { return command; }
        }
    }

    internal class ExecuteDebugSessionEventArgs : EventArgs
    {
        public ExecuteDebugSessionEventArgs(IDbCommand command, IDbObject dbObject)
        {
            this.command = command;
            this.dbObject = dbObject;
        }

        private IDbCommand command;

        public IDbCommand Command
        {
            get { return command; }
        }
        private IDbObject dbObject;

        public IDbObject DbObject
        {
            get { return dbObject; }
        }
    }
}
