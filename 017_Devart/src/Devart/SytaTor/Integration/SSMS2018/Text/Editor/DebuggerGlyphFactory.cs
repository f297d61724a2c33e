/*
 * Builds the margin glyph for a DebuggerGlyphTag. The tag's marker type selects one XAML image
 * from the shared image service, which is loaded as a WPF element and fixed at 16 by 16.
 * DebuggerGlyphFactoryProvider creates this factory for SQL views.
 */
using System;
using System.Windows;
using Devart.Shell;
using Devart.Shell.Common;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;

namespace Devart.SytaTor.Integration.SSMS2018.Text.Editor
{
	public class DebuggerGlyphFactory : IGlyphFactory
	{
		public UIElement GenerateGlyph(IWpfTextViewLine line, IGlyphTag tag)
		{
			FrameworkElement frameworkElement = null;
			if (tag is DebuggerGlyphTag debuggerGlyphTag)
			{
				// Each marker type has its own image id, so warning and error breakpoints get
				// different glyphs even though they share one text marker format.
				switch (debuggerGlyphTag.Type)
				{
					case TextMarkerType.TopStackFrame:
						frameworkElement = XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(710));
						break;
					case TextMarkerType.CurrentStackFrame:
						frameworkElement = XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(711));
						break;
					case TextMarkerType.Breakpoint:
						frameworkElement = XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(712));
						break;
					case TextMarkerType.DisabledBreakpoint:
						frameworkElement = XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(713));
						break;
					case TextMarkerType.ErrorBreakpoint:
						frameworkElement = XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(715));
						break;
					case TextMarkerType.WarningBreakpoint:
						frameworkElement = XamlImage.LoadFrameworkElement(ServiceManager.Images.GetXaml(714));
						break;
				}
			}
			// A fixed size makes every glyph the same size in the margin, whatever size the XAML
			// declares.
			frameworkElement.Width = 16.0;
			frameworkElement.Height = 16.0;
			return frameworkElement;
		}
	}
}
