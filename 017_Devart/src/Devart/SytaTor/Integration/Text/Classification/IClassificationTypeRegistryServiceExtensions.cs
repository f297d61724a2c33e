/*
 * Registers a classification type by name with a classification type registry service. Through
 * reflection it appends a definition entry to the service's private _classificationTypeDefinitions
 * list; that entry's metadata proxy answers only Name. It then creates the classification type
 * itself unless the private _classificationTypes dictionary already holds that name.
 */
using System;
using System.Collections;
using System.Reflection;
using Microsoft.VisualStudio.Text.Classification;
using Devart.SytaTor;
using Devart.Shell.Core.DynamicProxy;
using Devart.SytaTor.Integration.Internal;

namespace Devart.SytaTor.Integration.Text.Classification
{
	/// <summary>
	/// Provides functions for the registration of classification types.
	/// </summary>
	public static class IClassificationTypeRegistryServiceExtensions
    {
		/// <summary>
		/// Registers classification type by its name.
		/// </summary>
		public static void RegisterClassificationType(this IClassificationTypeRegistryService service, string name)
        {
			IList typeDefinitions = (IList)service.GetType().GetProperty("_classificationTypeDefinitions",
			                                                     BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
			Type type = typeDefinitions.GetType().GetGenericArguments()[0];
			Type storeType = type.GetGenericArguments()[1];

			// The definition object is empty; the name reaches the service only through the
			// metadata proxy.
			Func<ClassificationTypeDefinition> lazyFactory = () => new ClassificationTypeDefinition();

            object metadata = ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(
                storeType, new ClassificationTypenameAttributeMetadataView(name));
            object item = type.GetConstructor(
                new Type[] { typeof(Func<ClassificationTypeDefinition>), storeType }).Invoke(new object[] { lazyFactory, metadata });
			
			typeDefinitions.Add(item);

			IDictionary classificationTypes = (IDictionary)service.GetType().GetField("_classificationTypes",
			                                                     BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
			// If the dictionary is null, creation is skipped. A missing name is created with no
			// base types, so registering one name twice adds two definition entries but creates
			// the type once.
			if (classificationTypes != null && classificationTypes.GetValueOrDefault<object>(name, null) == null)
				service.CreateClassificationType(name, new IClassificationType[] { });
        }
	}
}
