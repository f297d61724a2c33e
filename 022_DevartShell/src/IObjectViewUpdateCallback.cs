/*
 * Raises UpdateObjectView to ask that an object view be updated.
 */
using System;

namespace Devart.Shell
{
    public interface IObjectViewUpdateCallback
    {
        event EventHandler UpdateObjectView;
    }
}
