/*
 * Stores named values under nested sub-nodes. OpenSubNode enters a sub-node and can create it,
 * CloseSubNode leaves it, and the store also reports a StorageType.
 */
using System;
using System.Drawing.Design;

namespace Devart.Shell
{
    public interface IObjectStorage
    {
        StorageType Type { get; }

        object this[string name]
        { get; set; }

        bool Contains(string name);
        
        void OpenSubNode(string node, bool create);

        void CloseSubNode();
        
        string[] GetChildrenNames();
    }
}
