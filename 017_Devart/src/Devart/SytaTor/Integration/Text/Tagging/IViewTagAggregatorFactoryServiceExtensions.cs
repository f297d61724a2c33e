/*
 * Registers view tagger providers with the view tag aggregator factory the same way: by
 * reflection, an entry made from a factory delegate and a metadata proxy is appended to the
 * non-public ViewTaggerProviders list. ViewerTagger extends Tagger with the text view it was
 * created for.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using System;
using System.Collections;
using System.Reflection;
using Devart.Shell.Core.DynamicProxy;
namespace Devart.SytaTor.Integration.Text.Tagging {
public static class IViewTagAggregatorFactoryServiceExtensions{
public static void RegisterViewTaggerProvider<T>(this IViewTagAggregatorFactoryService service) where T : IViewTaggerProvider{
// Each call appends a new entry, even for a T already in the list.
var providers = (IList)service.GetType().GetProperty("ViewTaggerProviders", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
var entryType = providers.GetType().GetGenericArguments()[0];
var metadataType = entryType.GetGenericArguments()[1];
Func<IViewTaggerProvider> provider = () =>
Activator.CreateInstance<T>
();
var proxy = ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(metadataType, new Devart.SytaTor.Integration.Internal.ContentTypeAndTagTypeAttributesMetadataView < T >
());
var entry = entryType.GetConstructor(new[] {typeof(Func < IViewTaggerProvider >), metadataType}).Invoke(new object[] {provider, proxy});
providers.Add(entry);
}
}
/// <summary>
/// Passes the buffer to Tagger and keeps the view for subclasses, which read it through View.
/// </summary>
public abstract class ViewerTagger<T>:Tagger<T> where T : ITag{
private readonly ITextView view;
public ViewerTagger(ITextView view, ITextBuffer buffer):base(buffer){
this.view = view;
}
protected ITextView View{
get{
return this.view;
}
}
}
}
