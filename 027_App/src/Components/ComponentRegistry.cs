/*
 * Maps interface types to implementation types and builds instances on request through one lazily
 * created registry. RegisterAll fills the map, and the IDE type reported by the shell decides part
 * of it. Resolve looks up the requested type and hands creation to that type's entry. A plain
 * entry builds a new object on every call, while a singleton entry builds one object on first use
 * and returns it afterwards. RegisterAll must run before any Resolve, because an unregistered type
 * throws.
 */
using App.Activation.Services;
using App.Deactivation.Services;
using App.Dialogs;
using App.Status;
using ag;
using ah;
using ba;
using bm;
using ce;
using Devart.Shell;
using dg;
using Editor.Initialization;
using dh;
using LicenseValidation;
using Licensing.Activation.Events;
using Licensing.Catalog;
using Licensing.Events;
using Licensing.Loading;
using Licensing.Notifications2;
using Licensing.Providers;
using Licensing.Validation;
using ShellServices;
using System;
using System.Collections.Generic;
using Ui.Dialogs;

namespace Components
{
  internal class ComponentRegistry
  {
    /// <summary>
    /// Created on the first GetInstance call; every static method goes through it, so all
    /// registrations share one dictionary.
    /// </summary>
    private static ComponentRegistry instance;

    /// <summary>
    /// Keyed by the requested interface type, and each key can be added only once: Dictionary.Add
    /// throws ArgumentException on a duplicate, so a second RegisterAll call fails at its first
    /// registration.
    /// </summary>
    private Dictionary<Type, ComponentRegistry.ComponentEntry> entries;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComponentRegistry" /> class.
    /// </summary>
    protected ComponentRegistry()
    {
      this.entries = new Dictionary<Type, ComponentRegistry.ComponentEntry>();
    }

    public static T Resolve<T>(params object[] args)
    {
      // Example: Resolve<ILicenseStatusProvider>() builds a new LicenseStatusChecker on each call,
      // whereas Resolve<ILicenseLoader>() returns the same ActivationService every time.
      return ComponentRegistry.GetInstance().Create<T>(args);
    }

    public static void RegisterAll(IProductInfo productInfo)
    {
      ComponentRegistry.GetInstance().RegisterSingleton<ILicenseLoader, ActivationService>();
      ComponentRegistry.GetInstance().RegisterSingleton<IProductModule, ConfigService>();
      ComponentRegistry.GetInstance().RegisterSingleton<ILicenseStatusNotifier, LicenseChecker>();
      ComponentRegistry.GetInstance().Register<IActivationService, LicenseActivator>();
      ComponentRegistry.GetInstance().Register<IProductCatalog, LicenseDeactivator>();
      ComponentRegistry.GetInstance().Register<ILicenseStatusProvider, LicenseStatusChecker>();
      // The return inside this branch keeps the two IDE-specific sets apart, so ILicenseDialog,
      // ILicenseState and ILicenseNotifier are each registered once.
      if(ServiceLocator.GetShell().IdeType == IdeType.VisualStudio)
      {
        ComponentRegistry.GetInstance().Register<ILicenseDialog, ActivationDialog>();
        ComponentRegistry.GetInstance().Register<ILicenseState, UpgradeService>();
        ComponentRegistry.GetInstance().Register<ILicenseNotifier, RenewalService>();
        return;
      }
      ComponentRegistry.GetInstance().Register<ILicenseDialog, IPromoComponent>();
      ComponentRegistry.GetInstance().Register<ILicenseState, PromoService>();
      ComponentRegistry.GetInstance().Register<ILicenseNotifier, DeviceService>();
    }

    private T Create<T>(params object[] args)
    {
      ComponentRegistry.ComponentEntry entry;
      if(this.entries.TryGetValue(typeof(T), out entry))
      {
        // The args go to the entry, which ignores them once its singleton already exists; the cast
        // assumes the built object implements T.
        return (T)entry.CreateInstance(args);
      }
      throw new ArgumentException("Cannot find type " + typeof(T).Name);
    }

    private void Register<TComponent, TService>()
    {
      this.entries.Add(typeof(TComponent), new ComponentRegistry.ComponentEntry(typeof(TService)));
    }

    private void RegisterSingleton<TComponent, TService>()
    {
      this.entries.Add(typeof(TComponent), new ComponentRegistry.SingletonEntry(typeof(TService)));
    }

    private void RegisterInstance<TComponent>(object component)
    {
      this.entries.Add(typeof(TComponent), new ComponentRegistry.SingletonEntry(component.GetType(), component));
    }

    private static ComponentRegistry GetInstance()
    {
      if(ComponentRegistry.instance == null)
      {
        ComponentRegistry.instance = new ComponentRegistry();
      }
      return ComponentRegistry.instance;
    }

    private class SingletonEntry : ComponentRegistry.ComponentEntry
    {
      private object instance;

      /// <summary>
      /// Initializes a new instance of the <see cref="SingletonEntry" /> class.
      /// </summary>
      /// <param name="type">The type.</param>
      public SingletonEntry(Type type) : base(type)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="SingletonEntry" /> class.
      /// </summary>
      /// <param name="type">The type.</param>
      /// <param name="instance">The instance.</param>
      public SingletonEntry(Type type, object instance) : base(type)
      {
        this.instance = instance;
      }

      public override object CreateInstance(params object[] args)
      {
        if(this.instance == null)
        {
          // Only the first call uses its args; later calls return the stored object as it is.
          this.instance = base.CreateInstance(args);
        }
        return this.instance;
      }
    }

    private class ComponentEntry
    {
      private Type type;

      /// <summary>
      /// Initializes a new instance of the <see cref="ComponentEntry" /> class.
      /// </summary>
      /// <param name="type">The type.</param>
      public ComponentEntry(Type type)
      {
        this.Type = type;
      }

      public Type Type
      {
        get
        {
          return this.type;
        }
        private set
        {
          this.type = value;
        }
      }

      public virtual object CreateInstance(params object[] args)
      {
        // Activator picks a constructor whose parameters fit args, and if none fits it throws
        // MissingMethodException, which reaches the Resolve caller.
        return Activator.CreateInstance(this.Type, args);
      }
    }
  }
}
