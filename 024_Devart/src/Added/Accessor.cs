using System;
using System.Reflection;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Reaches members of library types that are not public, by name.</summary>
  public static partial class Accessor
  {
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private const BindingFlags AnyStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Calls the instance method of that name (in the object's class or a base class), or a Type's static
    /// method, with the arguments by value or, where it takes them so (a window's DefWndProc), by reference; a missing
    /// method is skipped.</summary>
    public static void InvokeVoid(object target, string methodName, params object[] args)
    {
      Type staticType = target as Type;
      Type[] types = Array.ConvertAll(args, a => a.GetType());
      BindingFlags flags = (staticType != null ? AnyStatic : AnyInstance) | BindingFlags.DeclaredOnly;
      for (Type type = staticType ?? target.GetType(); type != null; type = type.BaseType)
      {
        MethodInfo method = type.GetMethod(methodName, flags, null, types, null)
          ?? type.GetMethod(methodName, flags, null, Array.ConvertAll(types, t => t.MakeByRefType()), null);
        if (method != null)
        {
          method.Invoke(staticType != null ? null : target, args);
          return;
        }
      }
    }

    /// <summary>Sets the static field or property of that name; a missing member is skipped.</summary>
    public static void Set(Type type, string memberName, object value)
    {
      FieldInfo field = type.GetField(memberName, AnyStatic);
      if (field != null)
      {
        field.SetValue(null, value);
        return;
      }
      PropertyInfo property = type.GetProperty(memberName, AnyStatic);
      if (property != null && property.CanWrite)
        property.SetValue(null, value, null);
    }
  }
}
