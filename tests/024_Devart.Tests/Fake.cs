using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Devart.Shell.Tests
{
  /// <summary>
  /// A service of the host (SSMS, which can't run here) for the tests: records the names of the methods
  /// called and answers each call with Answer (by default the return type's default value).
  /// </summary>
  internal sealed class Fake<T> : RealProxy where T : class
  {
    public readonly List<string> Calls = new List<string>();
    public Func<string, object[], object> Answer;

    public Fake() : base(typeof(T)) { }

    public T Instance { get { return (T)GetTransparentProxy(); } }

    public override IMessage Invoke(IMessage msg)
    {
      var call = (IMethodCallMessage)msg;
      Calls.Add(call.MethodName);
      Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
      object result = Answer != null ? Answer(call.MethodName, call.Args) : null;
      if (result == null && type.IsValueType && type != typeof(void))
        result = Activator.CreateInstance(type);
      return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
    }
  }
}
