/*
 * Binds an image id to a static method whose return value, taken as a string, is the image's XAML,
 * and can persist that binding as type and method names. GetXaml calls the method with no
 * arguments on every request. Write and Read store the binding and resolve it again, so a restored
 * repository needs no reflection scan.
 */
using System;
using System.Reflection;
using System.IO;
using Devart.Shell.Common;

namespace Devart.Shell.Common.ImageRepository
{
  internal class ImageStripItem
  {
    private int imageStartIndex;
    private MethodInfo methodInfo;

    public ImageStripItem()
    {
    }

    public ImageStripItem(int imageStartIndex, MethodInfo methodInfo)
    {
      ImageStartIndex = imageStartIndex;
      MethodInfo = methodInfo;
    }

    public int ImageStartIndex { get { return imageStartIndex; } private set { imageStartIndex = value; } }

    private MethodInfo MethodInfo { get { return methodInfo; } set { methodInfo = value; } }

    public string GetXaml()
    {
      return MethodInfo.Invoke(null, null).ToString();
    }

    public override string ToString()
    {
      return ImageStartIndex.ToString() + " - " + MethodInfo.Name;
    }

    /// <summary>
    /// Record order is the int, the reflected type's assembly-qualified name, then the method name.
    /// Read expects exactly this order.
    /// </summary>
    public void Write(Stream stream)
    {
      StreamHelper.WriteInt(stream, ImageStartIndex);
      StreamHelper.WriteString(stream, MethodInfo.ReflectedType.AssemblyQualifiedName);
      StreamHelper.WriteString(stream, MethodInfo.Name);
    }

    public void Read(Stream stream)
    {
      ImageStartIndex = StreamHelper.ReadInt(stream);

      string typeName = StreamHelper.ReadString(stream);
      string methodName = StreamHelper.ReadString(stream);

      Type methodType = Type.GetType(typeName);
      MethodInfo = methodType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
    }
  }
}
