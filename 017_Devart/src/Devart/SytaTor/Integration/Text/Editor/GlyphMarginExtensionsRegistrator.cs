/*
 * Injects glyph factory providers and glyph mouse processor providers into the editor's glyph
 * margin. Register calls queue the provider types and subscribe once to the editor factory's
 * TextViewCreated event. When the first text view is created, the handler unsubscribes and uses
 * reflection to find the margin provider named "Glyph" in the factory's private margin state. It
 * then appends a lazy entry for each queued type to that provider's private factory and mouse
 * processor lists. Types registered after that first event are queued but not injected, since the
 * handler is not subscribed again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Castle.DynamicProxy;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Devart.Shell.Core.DynamicProxy;
using Devart.SytaTor.Integration.Internal;

namespace Devart.SytaTor.Integration.Text.Editor
{
	/// <summary>
	/// Provides functions for the registration of
	/// <see cref="IGlyphFactoryProvider">glyph factories</see> and
	/// <see cref="IGlyphMouseProcessorProvider">glyph mouse processors</see>
	/// in the glyph marging.
	/// </summary>
	public class GlyphMarginExtensionsRegistrator: IDisposable
	{
		private readonly ITextEditorFactoryService _editorFactoryService;
		private readonly List<Type> _glyphFactoryProvidersToRegister;
		private readonly List<Type> _glyphMouseProcessorProvidersToRegister;
		/// <summary>
		/// Set on the first registration so the handler is attached only once; it is not reset when
		/// the handler detaches itself.
		/// </summary>
		private bool _handlerRegistered;

		public GlyphMarginExtensionsRegistrator(ITextEditorFactoryService editorFactoryService)
		{
			_editorFactoryService = editorFactoryService;
			_glyphFactoryProvidersToRegister = new List<Type>();
			_glyphMouseProcessorProvidersToRegister = new List<Type>();
		}

		~GlyphMarginExtensionsRegistrator()
		{
			// Finalization passes false, which leaves the event subscription alone.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			// Unsubscribing has no effect if the handler already detached itself or was never
			// attached.
			if (isDisposing)
				_editorFactoryService.TextViewCreated -= TextViewCreatedhandler;
		}

		/// <summary>
		/// Registers the specified glyph factory provider in the glyph margin.
		/// For this function to have effect, it should be called before creation of
		/// the editor.
		/// </summary>
		public void RegisterGlyphFactoryProvider<T>() where T : IGlyphFactoryProvider
		{
			Register();
			_glyphFactoryProvidersToRegister.Add(typeof(T));
		}

		/// <summary>
		/// Registers the specified glyph mouse processor provider in the glyph margin.
		/// For this function to have effect, it should be called before creation of
		/// the editor.
		/// </summary>
		public void RegisterGlyphMouseProcessorProvider<T>() where T : IGlyphMouseProcessorProvider
		{
			Register();
			_glyphMouseProcessorProvidersToRegister.Add(typeof(T));
		}

		private void Register()
		{
			if (!_handlerRegistered)
			{
				_handlerRegistered = true;
				_editorFactoryService.TextViewCreated += TextViewCreatedhandler;
			}
		}

		private void TextViewCreatedhandler(object sender, TextViewCreatedEventArgs e)
		{			
			// Detaching first makes the injection happen once, for the first text view created.
			_editorFactoryService.TextViewCreated -= TextViewCreatedhandler;
			PropertyInfo prop = _editorFactoryService.GetType().GetProperty("MarginState", BindingFlags.Instance | BindingFlags.NonPublic);
			object marginState = prop.GetValue(_editorFactoryService);		
			IList tmp =  (IList)marginState.GetType().GetProperty("OrderedMarginProviders").GetValue(marginState);
			Type tmpType = tmp.GetType().GetGenericArguments()[0];
			PropertyInfo propMetadata = tmpType.GetProperty("Metadata");
			PropertyInfo propValue = tmpType.GetProperty("Value");
			Type storeType = tmpType.GetGenericArguments()[1];
			object store = null;
			// Picks the first margin provider whose metadata name is "Glyph"; if none matches,
			// nothing is injected.
			foreach (object item in tmp)
			{
				if (string.Equals("Glyph", ((IOrderable)propMetadata.GetValue(item)).Name))
				{
					store = item;
					break;
				}
			}
			if (store != null)
			{
				// From here, store is the provider object taken from the entry's Value rather than
				// the list entry.
				store = propValue.GetValue(store);
				tmp = (IList)store.GetType().GetField("GlyphFactoryProviders", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
				tmpType = tmp.GetType().GetGenericArguments()[0];
				storeType = tmpType.GetGenericArguments()[1];
				foreach (Type type in _glyphFactoryProvidersToRegister)
				{
					// An instance of the queued type is created only when the factory is called;
					// the foreach variable is captured per iteration.
					Func<IGlyphFactoryProvider> lazyFactory = () => (IGlyphFactoryProvider)Activator.CreateInstance(type);
					object metadata = Devart.Shell.Core.DynamicProxy.ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(storeType,
						(IInterceptor)Activator.CreateInstance(typeof(BaseAttributesMetadataViewInterceptor<>).MakeGenericType(type)));
					object item = tmpType.GetConstructor(new Type[] { typeof(Func<IGlyphFactoryProvider>), storeType }).Invoke(new object[] { lazyFactory, metadata });

					tmp.Add(item);
				}
				tmp = (IList)store.GetType().GetField("GlyphMouseProcessorProviders", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
				tmpType = tmp.GetType().GetGenericArguments()[0];
				storeType = tmpType.GetGenericArguments()[1];							
				foreach (Type type in _glyphMouseProcessorProvidersToRegister)
				{
					Func<IGlyphMouseProcessorProvider> lazyFactory = () => (IGlyphMouseProcessorProvider)Activator.CreateInstance(type);
					object metadata = Devart.Shell.Core.DynamicProxy.ProxyGenerator.Generator.CreateInterfaceProxyWithoutTarget(storeType,
						(IInterceptor)Activator.CreateInstance(typeof(BaseAttributesMetadataViewInterceptor<>).MakeGenericType(type)));
					object item = tmpType.GetConstructor(new Type[] { typeof(Func<IGlyphMouseProcessorProvider>), storeType }).Invoke(new object[] { lazyFactory, metadata });
					tmp.Add(item);
				}	
			}
		}
	}
}
