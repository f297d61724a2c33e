/*
 * Adds a tagger provider of type T to the buffer tag aggregator factory by reflection, appending
 * an entry to its non-public BufferTaggerProviders list.
 */
using Microsoft.VisualStudio.Text.Tagging;
using System;
using System.Collections;
using System.Reflection;
using Devart.Shell.Core.DynamicProxy;
namespace Devart.SytaTor.Integration.Text.Tagging {
public static class IBufferTagAggregatorFactoryServiceExtensions{
public static void RegisterTaggerProvider<T>(this IBufferTagAggregatorFactoryService service) where T : ITaggerProvider{
var providers = (IList)service.GetType().GetProperty("BufferTaggerProviders", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
// The entry type is the list's element type. Its second generic argument is the metadata
// interface, which a proxy built from T's attributes satisfies.
var entryType = providers.GetType().GetGenericArguments()[0];
var metadataType = entryType.GetGenericArguments()[1];
// Each call of this delegate creates a new T.
Func<ITaggerProvider> provider = () =>
Activator.CreateInstance<T>
();
var proxy = ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(metadataType, new Devart.SytaTor.Integration.Internal.ContentTypeAndTagTypeAttributesMetadataView < T >
());
var entry = entryType.GetConstructor(new[] {typeof(Func < ITaggerProvider >), metadataType}).Invoke(new object[] {provider, proxy});
providers.Add(entry);
}
}
}
