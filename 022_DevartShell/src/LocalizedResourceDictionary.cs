/*
 * WPF resource dictionary that, on its first value lookup, swaps its Source to a culture-specific
 * XAML file when the current UI language is a supported non-English one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Devart.Shell
{
  public class LocalizedResourceDictionary : ResourceDictionary
  {
    private readonly string[] locales = new[] { "en", "ru" };
    
    private bool localized;

    
    protected override void OnGettingValue(object key, ref object value, out bool canCache)
    { 
      if (!localized)
      {
        var locale = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        if (locale != "en"  && locales.Contains(locale, StringComparer.InvariantCultureIgnoreCase))
        {
          // For example, a Source ending in Strings.xaml with UI language ru becomes
          // Strings.ru.xaml; every ".xaml" in the URI text is replaced.
          var localizedSource = new Uri(this.Source.ToString().Replace(".xaml", "." + locale + ".xaml"));
          try
          {
            this.Source = localizedSource;
          }
          catch (System.IO.IOException)
          {
            // locale not exists
          }
        }
        // This is set even when nothing was swapped or loading failed, so the check runs once per
        // dictionary.
        localized = true;
      }

      base.OnGettingValue(key, ref value, out canCache);
    }
  }
}
