/*
 * An option group that other option groups are registered into.
 */
using System;

namespace Devart.Shell
{
    public interface IOptionGroupsContainer : IOptionGroup, ICloneable
    {
        void RegisterOptionGroup(IOptionGroup options);
    }
}
