/*
 * Copies an object's members marked with PersistentAttribute to and from an IObjectStorage by
 * reflection. Saving skips nulls and, unless forced, values equal to their DefaultValue. It then
 * turns each value into invariant-culture text through a TypeConverter or a
 * ToString(IFormatProvider) overload. Loading reverses this through the converter, Enum.Parse or a
 * static Parse method. Entries are named by DisplayName when present, so both directions must see
 * the same attributes.
 */
using System;
using Microsoft.Win32;
using Devart.Shell.Core.Win32;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common.ObjectSerializer {
  /// <summary>
  /// Object serializer that can save/load an object into IObjectStorage.
  /// Object must have Persistent attribute for all persistent members.
  /// </summary>
  public class ObjectSerializer {

    /// <summary>
    /// Saves persistent members of the object into IObjectStorage.
    /// </summary>
    public static void SaveObject(IObjectStorage storage, object objectToSave, bool force) {
      Type t = objectToSave.GetType();
      // GetMembers with no flags returns public members only, so private members are never saved
      // even when marked persistent.
      MemberInfo[] mis = t.GetMembers();
      foreach (MemberInfo mi in mis) {
        MemberTypes mt = mi.MemberType;
        TypeConverter tc = null;

        object[] attributes = mi.GetCustomAttributes(typeof(PersistentAttribute), true);
        if (attributes.Length > 0) {
          attributes = mi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
          if (attributes.Length > 0) {
            TypeConverterAttribute tca = attributes[0] as TypeConverterAttribute;
            // The converter type is resolved by name and must have a public parameterless
            // constructor; otherwise this line throws.
            tc = (TypeConverter)Type.GetType(tca.ConverterTypeName).GetConstructor(Type.EmptyTypes).Invoke(Type.EmptyTypes);
          }
          // Getting member name
          string name = string.Empty;
          attributes = mi.GetCustomAttributes(typeof(DisplayNameAttribute), true);
          if (attributes.Length > 0) {
            DisplayNameAttribute dna = attributes[0] as DisplayNameAttribute;
            name = dna.DisplayName;
          } else {
            name = mi.Name;
          }
          // Getting value of member
          object value = null;
          Type type = null;
          // Members other than fields and properties, such as methods, keep a null value and so
          // are never written.
          switch (mt) {
            case MemberTypes.Field:
              FieldInfo field = t.GetField(mi.Name);
              value = field.GetValue(objectToSave);
              type = field.FieldType;
              break;
            case MemberTypes.Property:
              PropertyInfo prop = t.GetProperty(mi.Name);
              value = prop.GetValue(objectToSave, null);
              type = prop.GetGetMethod().ReturnType;
              break;
            default:
              break;
          }
          bool saveMember = true;
          object defValue = null;
          attributes = mi.GetCustomAttributes(typeof(DefaultValueAttribute), true);
          if (attributes.Length > 0) {
            DefaultValueAttribute dva = attributes[0] as DefaultValueAttribute;
            if (tc == null)
              defValue = dva.Value;
            else {
              string str = dva.Value as string;
              defValue = (str == null) ? tc.ConvertFrom(dva.Value) : tc.ConvertFromInvariantString(str);
            }
            // When not forced, a value equal to its default is skipped unless the storage already
            // holds a different value. In that case it is written, returning the stored entry to
            // the default. Example: default 10, value 10 and stored 20 gives a write of 10; with
            // nothing stored, nothing is written.
            saveMember = !object.Equals(defValue, value) || force;
            if (!saveMember) {
              object prevValue = storage[name];
              if (prevValue != null)
                saveMember = !prevValue.Equals(value) || force;
            }
          }
          if (saveMember && value != null) {
            // special treat for enums
            if (value.GetType().IsEnum) {
              value = Convert.ToInt32(value);
              type = typeof(int);
            }
            if (tc != null)
              value = tc.ConvertToInvariantString(value);
            else if (CanCallToStringForData(value)) {
              MethodInfo magicMethod = type.GetMethod("ToString", new Type[] { typeof(IFormatProvider) });
              if (magicMethod != null)
                value = magicMethod.Invoke(value, new object[] { CultureInfo.InvariantCulture });
            }
            storage[name] = value;
          }
        }
      }
    }

    /// <summary>
    /// Saves persistent members of the object into IObjectStorage.
    /// </summary>
    public static void SaveObject(IObjectStorage storage, object objectToSave) {
      SaveObject(storage, objectToSave, false);
    }

    /// <summary>
    /// Load object from IObjectStorage.
    /// Member object's name is defined by DisplayName attribute.
    /// </summary>
    public static void LoadObject(IObjectStorage storage, object Object) {
      Type t = Object.GetType();
      PropertyInfo pi = null;
      MemberInfo[] mis = t.GetMembers();
      foreach (MemberInfo mi in mis) {
        MemberTypes mt = mi.MemberType;
        object[] attributes = mi.GetCustomAttributes(typeof(PersistentAttribute), true);
        if (attributes.Length > 0) {
          TypeConverter tc = null;
          attributes = mi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
          if (attributes.Length > 0) {
            TypeConverterAttribute tca = attributes[0] as TypeConverterAttribute;
            tc = (TypeConverter)Type.GetType(tca.ConverterTypeName).GetConstructor(Type.EmptyTypes).Invoke(Type.EmptyTypes);
          }
          // Getting member name
          string name = string.Empty;
          attributes = mi.GetCustomAttributes(typeof(DisplayNameAttribute), true);
          if (attributes.Length > 0) {
            DisplayNameAttribute dna = attributes[0] as DisplayNameAttribute;
            name = dna.DisplayName;
          } else {
            name = mi.Name;
          }
          // Getting type of member
          Type type = null;
          switch (mt) {
            case MemberTypes.Field:
              type = t.GetField(mi.Name).FieldType;
              break;
            case MemberTypes.Property:
              pi = t.GetProperty(mi.Name);
              type = pi.GetGetMethod().ReturnType;
              break;
            default:
              break;
          }
          if (storage.Contains(name)) {
            object value = storage[name];
            if (value == null)
              continue;
            object passValue = null;
            // Only a string value reaches the converter; any other stored type is passed as null.
            if (tc != null)
              passValue = tc.ConvertFromInvariantString(value as string);
            else if (type.IsEnum)
              passValue = System.Enum.Parse(type, value.ToString());
            else {
              if (value.GetType().Equals(type))
                passValue = value;
              else {
                // Parse(string, IFormatProvider) with invariant number formatting is tried before
                // Parse(string). For example, a stored "42" for an int member becomes 42. If
                // neither static overload exists, passValue stays null.
                MethodInfo magicMethod = type.GetMethod("Parse", new Type[] { typeof(string), typeof(IFormatProvider) });
                if (magicMethod != null && magicMethod.IsStatic)
                  passValue = magicMethod.Invoke(null, new object[] { value, NumberFormatInfo.InvariantInfo });
                else {
                  magicMethod = type.GetMethod("Parse", new Type[] { typeof(string) });
                  if (magicMethod != null && magicMethod.IsStatic)
                    passValue = magicMethod.Invoke(null, new object[] { value });
                }//if
              }
            }//else
            switch (mt) {
              case MemberTypes.Field:
                t.GetField(mi.Name).SetValue(Object, passValue);
                break;
              case MemberTypes.Property:
                // A null result leaves a property at its current value, whereas a field is
                // assigned whatever passValue holds.
                if (passValue != null)
                  pi.SetValue(Object, passValue, null);
                break;
              default:
                break;
            }//switch
          }//if
        }
      }
    }

    /// <summary>
    /// True for everything except bool, so SaveObject stores bool values without the invariant
    /// ToString call.
    /// </summary>
    public static bool CanCallToStringForData(object data) {
      return !(data is bool);
    }

  }
}
