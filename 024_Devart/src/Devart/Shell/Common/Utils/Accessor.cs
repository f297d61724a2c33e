using System;
using System.Reflection;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Reaches members of library types that are not public, by name.</summary>
  public static class Accessor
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

    // Instance members of library types that are not public, read, written or called by name (parts 003, 015, 017-019).

    /// <summary>The value of the instance field or property of that name (in the object's class or a base class).</summary>
    public static T Get<T>(object target, string memberName)
    {
      for (Type type = target.GetType(); type != null; type = type.BaseType)
      {
        FieldInfo field = type.GetField(memberName, AnyInstance | BindingFlags.DeclaredOnly);
        if (field != null)
          return (T)field.GetValue(target);
        PropertyInfo property = type.GetProperty(memberName, AnyInstance | BindingFlags.DeclaredOnly);
        if (property != null && property.CanRead)
          return (T)property.GetValue(target, null);
      }
      throw new MissingMemberException(target.GetType().FullName, memberName);
    }

    /// <summary>The value of the member of that name, or <paramref name="defaultValue"/> when the object has no such member.</summary>
    public static T Get<T>(object target, string memberName, T defaultValue)
    {
      try
      {
        return Get<T>(target, memberName);
      }
      catch (MissingMemberException)
      {
        return defaultValue;
      }
    }

    /// <summary>Sets the instance field or property of that name; a missing member is skipped.</summary>
    public static void Set(object target, string memberName, object value)
    {
      for (Type type = target.GetType(); type != null; type = type.BaseType)
      {
        FieldInfo field = type.GetField(memberName, AnyInstance | BindingFlags.DeclaredOnly);
        if (field != null)
        {
          field.SetValue(target, value);
          return;
        }
        PropertyInfo property = type.GetProperty(memberName, AnyInstance | BindingFlags.DeclaredOnly);
        if (property != null && property.CanWrite)
        {
          property.SetValue(target, value, null);
          return;
        }
      }
    }

    /// <summary>Calls the instance method of that name with these arguments and returns its result.</summary>
    public static T Invoke<T>(object target, string methodName, params object[] args)
    {
      for (Type type = target.GetType(); type != null; type = type.BaseType)
      {
        MethodInfo method = type.GetMethod(methodName, AnyInstance | BindingFlags.DeclaredOnly, null, Array.ConvertAll(args, a => a.GetType()), null);
        if (method != null)
          return (T)method.Invoke(target, args);
      }
      throw new MissingMethodException(target.GetType().FullName, methodName);
    }
  }
}
