/*
 * Adds an editor format definition of type T to an editor format map service by appending an entry
 * to the service's private _formats list through reflection. The entry pairs a factory that
 * creates T when called with a proxy whose Name and UserVisible come from T's attributes.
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
	/// Provides functions for the registration of editor format definitions.
	/// </summary>
	public static class IEditorFormatMapServiceExtensions
	{
		/// <summary>
		/// Registers the editor format definition.
		/// </summary>
		public static void RegisterEditFormatDefinition<T>(this IEditorFormatMapService service) where T: EditorFormatDefinition
        {
            IList formats = (IList)service.GetType().GetProperty("_formats",
                                                            BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
			// The list's element type is generic; its second type argument is the metadata
			// interface the proxy implements, and its constructor takes the factory and the
			// metadata.
			Type type = formats.GetType().GetGenericArguments()[0];
			Type storeType = type.GetGenericArguments()[1];

			Func<EditorFormatDefinition> lazyFactory = () => (EditorFormatDefinition)Activator.CreateInstance(typeof(T));

            object metadata = ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(storeType,
                    new UserVisibleAttributesMetadataView<T>());
            object item = type.GetConstructor(
                new Type[] { typeof(Func<EditorFormatDefinition>), storeType }).Invoke(new object[] { lazyFactory, metadata });

            formats.Add(item);
        }
	}
}
