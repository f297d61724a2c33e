/*
 * Declares the interfaces that licensing code uses to look up license status, load and register
 * licenses, keep license state, activate products and report changes. Several methods take a
 * LicenseManager2 together with an IProductInfo, an activation key and a hardware id, so the same
 * product identity flows through status lookup, catalog loading and activation. Status results use
 * the LisenseStatus enum of the service contract. Activation results come back as
 * IActivationCapability objects that carry an error code and message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Devart.LicensingService;
using Devart.Shell;
using LicenseActivation;
using Licensing.Activation;
using Licensing.Handlers;
using Licensing.Models;
using Licensing.Products;

namespace Licensing.Providers
{
    internal interface ILicenseStatusProvider
    {
        /// <summary>
        /// Returns a LisenseStatus, whose named values are 0, 1, 2, 4 and 5, so a status of 3
        /// matches no named member.
        /// </summary>
        LisenseStatus GetLicenseStatus(LicenseManager2 manager, IProductInfo product, string activationKey, string hardwareId);
    }
}

namespace Licensing.Products
{
    internal interface IProductContext
    {
        IProductInfo Product { get; }
        string HardwareId { get; }
        cy.LicenseErrorKind ErrorCode { get; }
        string ErrorMessage { get; }
    }
}

namespace Licensing.Events
{
    internal interface ILicenseStatusNotifier
    {
        /// <summary>
        /// This is the awaitable form of the status lookup, and StatusChanged lets listeners learn
        /// of a new status without polling.
        /// </summary>
        Task<LisenseStatus> GetLicenseStatusAsync(LicenseManager2 manager, IProductInfo product, string activationKey, string hardwareId);
        void Refresh();
        event EventHandler<f.StatusChangedEventArgs> StatusChanged;
    }
}

namespace Licensing.Models
{
    internal interface ILicense
    {
        string FileName { get; }
        bool Licensed { get; }
        string Edition { get; }
        cl.LicenseType Type { get; }
        int GetDaysRemaining();
        bool IsExpired();
        int GetUsageCount();
        string HardwareID { get; }
        ILicenseOwner Owner { get; }
        System.Collections.Generic.IDictionary<string, object> GetSettings();
    }
}

namespace Licensing.Handlers
{
    internal interface ILicenseRegistrar
    {
        void RegisterLicense(ILicense license);
    }
}

namespace Licensing.Validation
{
    internal interface ILicenseState
    {
        bool IsTrialActive();
        bool IsLicensed();
        bool CanRun();
        void Reset();
        void Save();
        /// <summary>
        /// Because force defaults to false, calling Refresh() behaves the same as Refresh(false).
        /// </summary>
        void Refresh(bool force = false);
    }
}

namespace Licensing.Activation
{
    internal interface IActivationCapability
    {
        bool CanActivateManually { get; }
        d.ActivationErrorCode ErrorCode { get; }
        string ErrorMessage { get; }
    }
}

namespace Licensing.Management
{
    internal interface ILicenseManager
    {
        bool IsProductLicensed(IProductInfo product);
        void SetActivated(IProductInfo product, bool activated);
        HardwareLock.LockConfig GetLicense(IProductInfo product);
        bool IsExpiredFor(IProductInfo product);
        string GetSerialNumber(IProductInfo product);
        void SetSerialNumber(IProductInfo product, string serialNumber);
        PromptState.PromptSettings GetSettings(IProductInfo product);
        void SetSettings(IProductInfo product, PromptState.PromptSettings settings);
        void Activate(IProductInfo product);
        void Deactivate(IProductInfo product);
    }
}

namespace Licensing.Loading
{
    internal interface ILicenseLoader
    {
        /// <summary>
        /// CreateHandler takes an ILicense, such as the one LoadLicense returns, and the registrar
        /// it yields accepts an ILicense through RegisterLicense.
        /// </summary>
        ILicense LoadLicense(bd.LicenseLocator locator, string path);
        ILicenseRegistrar CreateHandler(ILicense license);
    }
}

namespace Licensing.Activation.Events
{
    internal interface IActivationService
    {
        event EventHandler<ci.ActivatedEventArgs> Activated;
        /// <summary>
        /// This overload works through a manager, can be cancelled and has a silent flag, while the
        /// one below takes a password instead.
        /// </summary>
        IActivationCapability ActivateLicense(LicenseManager2 manager, IProductInfo product, string activationKey, CancellationToken cancellationToken, bool silent);
        IActivationCapability ActivateLicense(IProductInfo product, string activationKey, string password);
    }
}

namespace Licensing.Catalog
{
    internal interface IProductCatalog
    {
        IProductContext[] LoadProducts(LicenseManager2 manager, IProductInfo product, string activationKey, string hardwareId, CancellationToken cancellationToken);
    }
}

namespace Licensing.Notifications2
{
    internal interface ILicenseNotifier : IDisposable
    {
        /// <summary>
        /// Enabled turns the raising of LicenseChanged on or off.
        /// </summary>
        bool Enabled { get; set; }
        event EventHandler<bf.LicenseChangedEventArgs> LicenseChanged;
    }
}
