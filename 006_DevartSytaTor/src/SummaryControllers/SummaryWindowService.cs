using System;
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.SummaryControllers
{
  /// <summary>
  /// The summary window's registry of controllers, which the summary controllers resolve from the shell's container to
  /// show the objects inside the one they show (a folder's items, a connection's database, a view's columns): the
  /// controller registered for an object's own type, made once; null for a type that none is registered for. It starts
  /// with the model's own controllers (DbSummaryControllersRegistrator: the collections'); a provider adds its objects'.
  /// </summary>
  public class SummaryWindowService : ISummaryWindowService
  {
    private readonly Dictionary<Type, Type> controllerTypes = new Dictionary<Type, Type>();
    private readonly Dictionary<Type, ISummaryController> controllers = new Dictionary<Type, ISummaryController>();

    public SummaryWindowService()
    {
      DbSummaryControllersRegistrator.RegisterSummaryControllers(this);
    }

    public void RegisterController(Type summaryObjectType, Type controllerType)
    {
      controllerTypes[summaryObjectType] = controllerType;
    }

    public ISummaryController GetController(Type summaryObjectType)
    {
      if (!controllerTypes.TryGetValue(summaryObjectType, out Type controllerType))
        return null;
      if (!controllers.TryGetValue(controllerType, out ISummaryController controller))
        controllers[controllerType] = controller = (ISummaryController)Activator.CreateInstance(controllerType, true);
      return controller;
    }
  }

  /// <summary>The shell registers the registry once, on its own container, where the controllers resolve it.</summary>
  [IocRegistration]
  internal class SummaryWindowServiceRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.RegisterSingletone<SummaryWindowService, ISummaryWindowService>();
    }
  }
}
