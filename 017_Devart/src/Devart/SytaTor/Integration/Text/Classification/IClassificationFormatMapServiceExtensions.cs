/*
 * Adds a classification format definition of type T to a classification format map service by
 * appending an entry to the service's private _formats list through reflection. The entry pairs a
 * factory that creates T on demand with a proxy that answers metadata from T's attributes.
 */
using System;
using System.Collections;
using System.Reflection;
using Microsoft.VisualStudio.Text.Classification;
using Devart.Shell.Core.DynamicProxy;
using Devart.SytaTor.Integration.Internal;

namespace Devart.SytaTor.Integration.Text.Classification
{
	/// <summary>
	/// Provides functions for the registration of classification format definitions.
	/// </summary>
	public static class IClassificationFormatMapServiceExtensions
	{
		/// <summary>
		/// Registers the classification format:
		/// classification name, font, color.
		/// </summary>
		public static void RegisterClassificationFormat<T>(this IClassificationFormatMapService service) where T: ClassificationFormatDefinition
        {
            IList info = (IList)service.GetType().GetProperty("_formats",
                                                            BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
			// The list's element type is generic; its second type argument is the metadata
			// interface the proxy must implement.
			Type type = info.GetType().GetGenericArguments()[0];
			Type storeType = type.GetGenericArguments()[1];

			Func<ClassificationFormatDefinition> lazyFactory = () => (ClassificationFormatDefinition)Activator.CreateInstance(typeof(T));

            object metadata = ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(storeType,
                    new ClassificationTypeAttributesMetadataView<T>());
            // The entry type must have a constructor taking the factory and the metadata object,
            // in that order.
            object item = type.GetConstructor(
                new Type[] { typeof(Func<ClassificationFormatDefinition>), storeType }).Invoke(new object[] { lazyFactory, metadata });

            info.Add(item);
        }
	}
}
