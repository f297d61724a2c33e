/*
 * Looks up a theme resource for the element a XAML markup extension is set on.
 * ThemeResourceExtension builds a MultiBinding from the element's theme tree walker, its own
 * ThemeKey and the element itself. ThemeResourceConverter then makes a new key of the same type,
 * takes the walker's theme name and copies the ResourceKey, and finds that key from the element.
 * Because it is a binding, the result is recomputed when the walker or the key changes.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Utils.Themes;
using DevExpress.Xpf.Core;
using System.Windows;

namespace Devart.Shell.DocumentHistory.View
{
	public class ThemeResourceExtension : MarkupExtension
	{
		/// <summary>
		/// The initializer runs only on the first thread; every other thread sees null until the
		/// getter below creates its own converter.
		/// </summary>
		[ThreadStatic]
		private static ThemeResourceConverter resourceConverter = new ThemeResourceConverter();

		private MultiBinding resourceBinding;

		public ThemeKeyExtensionGeneric ThemeKey { get; set; }

		protected static ThemeResourceConverter ResourceConverter
		{
			get { return resourceConverter ?? (resourceConverter = new ThemeResourceConverter()); }
		}

		protected MultiBinding ResourceBinding
		{
			// Built once per extension instance and reused on every ProvideValue.
			get { return resourceBinding ?? (resourceBinding = CreateBinding()); }
		}

		public ThemeResourceExtension()
		{
		}

		public ThemeResourceExtension(ThemeKeyExtensionGeneric themeKey)
		{
			if (themeKey != null)
				ThemeKey = themeKey;
		}

		protected virtual MultiBinding CreateBinding()
		{
			var binding = new MultiBinding { Converter = ResourceConverter };
			binding.Bindings.Add(new Binding { Path = new PropertyPath(ThemeManager.TreeWalkerProperty), RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
			binding.Bindings.Add(new Binding("ThemeKey") { Source = this });
			binding.Bindings.Add(new Binding() { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
			return binding;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Inside a style setter the binding itself is returned, so it is evaluated later
			// against each element the style is applied to.
			if (((IProvideValueTarget)serviceProvider).TargetObject is Setter)
				return ResourceBinding;

			return ResourceBinding.ProvideValue(serviceProvider);
		}
	}

	public class ThemeResourceConverter : IMultiValueConverter
	{
		object GetPropertyValue(object themeKey, string propertyName)
		{
			System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty;
			return themeKey.GetType().GetProperty(propertyName, flags).GetValue(themeKey);
		}

		public void SetPropertyValue(object themeKey, string propertyName, object propertyValue)
		{
			System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty;
			themeKey.GetType().GetProperty(propertyName, flags).SetValue(themeKey, propertyValue);
		}

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Returns null while any of the three sources is still unset.
			if (Array.Exists(values, val => val == DependencyProperty.UnsetValue))
				return null;
			ThemeTreeWalker treeWalker = values[0] as ThemeTreeWalker;
			string themeName = treeWalker != null ? treeWalker.ThemeName : Theme.DefaultThemeName;
			ThemeKeyExtensionGeneric themeKey = values[1] as ThemeKeyExtensionGeneric;
			ThemeKeyExtensionGeneric newThemeKey = Activator.CreateInstance(themeKey.GetType()) as ThemeKeyExtensionGeneric;

			// For "DeepBlue" the new key keeps the theme name its type gives it by default.
			if (themeName != "DeepBlue")
				newThemeKey.ThemeName = themeName;

			// ResourceKey is read and written through reflection, because the concrete key type is
			// known only at run time.
			object resKey = GetPropertyValue(themeKey, "ResourceKey");
			SetPropertyValue(newThemeKey, "ResourceKey", resKey);

			FrameworkElement element = values[2] as FrameworkElement;
			// The key is still built first, but nothing is looked up without both the walker and
			// an element.
			if (treeWalker == null || element == null) return null;

			return element.TryFindResource(newThemeKey);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
