/*
 * Pairs a string operation name with the EventArgs that describe it. The constants supply
 * predefined names, and both values are fixed in the constructor and exposed only through
 * read-only properties.
 */
namespace Devart.Shell.Common.Hierarchy
{
    using System;

    public class InternalOperation
    {
        public const string NodeAddedOperation = "NodeAdded";
        public const string NodeDeletedOperation = "NodeDeleted";
        public const string NodeChangedOperation = "NodeChanged";
        public const string NodeChildrenRemovedOperation = "NodeChildrenRemoved";
        public const string NodeMovedOperation = "NodeMovedOperation";

        string name;
        EventArgs args;

        /// <summary>
        /// Neither argument is checked, so a null name or args is stored as given.
        /// </summary>
        public InternalOperation(string name, EventArgs args)
        {
            this.name = name;
            this.args = args;
        }

        public string Name
        {
            get { return name; }
        }

        public EventArgs Args
        {
            get { return args; }
        }
    }
}
