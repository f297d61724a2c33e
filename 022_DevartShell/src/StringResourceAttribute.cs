/*
 * Names a resource type and a resource name and resolves them to a string by reflection. It first
 * looks for a static property named like the resource. Failing that, it takes the first static
 * ResourceManager property and the first static CultureInfo property on the type and asks the
 * manager for the string in that culture.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;


namespace Devart.Shell
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
  public class StringResourceAttribute : Attribute
  {
    private Type resource;
    private string name;
    
    public StringResourceAttribute(Type classType, string resourceName)
    {
      Resource = classType;
      Name = resourceName;
    }
    
    public StringResourceAttribute()
    {
    }

    public Type Resource
    {
      get { return this.resource; }
      set { this.resource = value; }
    }

    public string Name
    {
      get { return this.name; }
      set { this.name = value; }
    }

    public string GetValue()
    {
      return GetValue(Resource, Name);
    }
      
    /// <summary>
    /// Type.GetType resolves the name, so it must be assembly-qualified unless the type lives in
    /// the calling assembly or mscorlib.
    /// </summary>
    public static string GetValue(string classType, string resourceName)
    {
      return GetValue(Type.GetType(classType), resourceName);
    }

    public static string GetValue(Type classType, string resourceName)
    {
      string result = null;
      // A static property with the resource's own name wins, public or not; its value is returned
      // only if it is a string, and null otherwise.
      PropertyInfo resProperty = classType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty);
      if (resProperty != null)
      {
        result = resProperty.GetValue(null, null) as string;
      }
      else
      {
        ResourceManager resMngr = null;
        // try to find ResourceManager
        foreach (var prop in classType.FindMembers(MemberTypes.Property, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty, null, null))
        {
          resProperty = prop as PropertyInfo;
          if (resProperty != null)
            if (resProperty.PropertyType == typeof(ResourceManager))
            {
              resMngr = resProperty.GetValue(null, null) as ResourceManager;
              break;
            }
        }

        // With no ResourceManager property on the type, the result stays null.
        if (resMngr != null)
        {
          // find CultureInfo
          CultureInfo resCultureInfo = null;
          foreach(var prop in classType.FindMembers(MemberTypes.Property, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty, null, null))
          {
            resProperty = prop as PropertyInfo;
            if (resProperty != null)
              if (resProperty.PropertyType == typeof(CultureInfo))
              {
                resCultureInfo = resProperty.GetValue(null, null) as CultureInfo;
                break;
              }
          }
          // get string value form resource
          result = resMngr.GetString(resourceName, resCultureInfo);
        }
      }
      return result;
    }
  }
}
