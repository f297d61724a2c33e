using System;
using System.Reflection;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Instance members of library types that are not public, read, written or called by name (parts 003, 015, 017-019).</summary>
  public static partial class Accessor
  {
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
