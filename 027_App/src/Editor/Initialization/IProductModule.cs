/*
 * Declares a module that is initialized with a license manager.
 */
using LicenseActivation;

namespace Editor.Initialization
{
    internal interface IProductModule
    {
        void Initialize(LicenseManager2 manager);
        string GetDescription();
    }
}
