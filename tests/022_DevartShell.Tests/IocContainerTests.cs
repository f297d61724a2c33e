/*
 * Exercises the shell's Container, each test calling SetDefaultNativeContainer before it registers
 * anything. Register gives a new instance on every Resolve, while RegisterSingletone gives one
 * instance per name. Child containers made with CreateContainer and reached by their Guid prefer
 * their own registrations and otherwise fall back to the root's. With RemoveResolvedModule false,
 * registering a singleton again after it was resolved still yields a new instance, and
 * IsRegistered answers for the given name only.
 */
using System;
using Devart.Shell.IocContainer;
using Xunit;

namespace Devart.Shell.Tests
{
  public interface IGreeter { string Greet(); }

  /// <summary>
  /// The Greet results "root" and "child" tell which registration a Resolve came from.
  /// </summary>
  public class Greeter : IGreeter { public string Greet() { return "root"; } }

  public class ChildGreeter : IGreeter { public string Greet() { return "child"; } }

  public class IocContainerTests
  {
    [Fact]
    public void ModulesAreLoadedIntoTheNativeContainerOnFirstResolve()
    {
      var root = new Container();
      root.SetDefaultNativeContainer();
      root.Register(typeof(Greeter), typeof(IGreeter));
      root.RegisterSingletone(typeof(ChildGreeter), typeof(IGreeter), "named");

      Assert.Equal("root", ((IGreeter)root.Resolve(typeof(IGreeter))).Greet());
      // The unnamed registration was made with Register, so each Resolve builds a new Greeter.
      Assert.NotSame(root.Resolve(typeof(IGreeter)), root.Resolve(typeof(IGreeter)));
      // The "named" registration is a singleton, so both calls return one ChildGreeter.
      Assert.Same(root.Resolve<IGreeter>("named"), root.Resolve<IGreeter>("named"));

      // A child's own registration wins over its parent's; a child without one falls back to the parent.
      Guid childId = Guid.NewGuid();
      root.CreateContainer(childId).Register(typeof(ChildGreeter), typeof(IGreeter));
      Assert.Equal("child", ((IGreeter)root[childId].Resolve(typeof(IGreeter))).Greet());
      Guid emptyId = Guid.NewGuid();
      root.CreateContainer(emptyId);
      Assert.Equal("root", ((IGreeter)root[emptyId].Resolve(typeof(IGreeter))).Greet());
    }

    [Fact]
    public void ASingletonRegisteredAgainAfterItsModuleWasLoadedGivesANewInstance()
    {
      // As the service repository's container does when a shell registers a service that an earlier shell unloaded.
      var root = new Container { RemoveResolvedModule = false };
      root.SetDefaultNativeContainer();
      root.RegisterSingletone(typeof(Greeter), typeof(IGreeter));
      object first = root.Resolve(typeof(IGreeter));
      root.RegisterSingletone(typeof(Greeter), typeof(IGreeter));
      // Registering the same implementation again after it was resolved drops the earlier
      // instance, and the next Resolve builds a fresh one.
      Assert.NotSame(first, root.Resolve(typeof(IGreeter)));
      root.RegisterSingletone(typeof(ChildGreeter), typeof(IGreeter));
      Assert.Equal("child", ((IGreeter)root.Resolve(typeof(IGreeter))).Greet());
    }

    [Fact]
    public void AServiceIsRegisteredUnderItsOwnNameOnly()
    {
      var root = new Container();
      root.SetDefaultNativeContainer();
      root.Register(typeof(Greeter), typeof(IGreeter));
      root.RegisterSingletone(typeof(ChildGreeter), typeof(IGreeter), "named");

      Assert.True(root.IsRegistered<IGreeter>("named"));
      // An unnamed IGreeter is registered too, yet "other" is reported as absent, so the check
      // matches the name as well as the type.
      Assert.False(root.IsRegistered<IGreeter>("other"));
    }
  }
}
