/*
 * Tracks which license-related prompts have already been shown and raises PropertyChanged whenever
 * one of the three flags actually changes. The two subscription flags are serialized to JSON under
 * short property names. The trial flag is excluded from JSON, so a deserialized instance always
 * starts with it false.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Newtonsoft.Json;

namespace PromptState
{
  internal class PromptSettings : INotifyPropertyChanged
  {
    private PropertyChangedEventHandler propertyChanged;
    private bool expiredInTwoWeeksShowed;
    private bool expiredShowed;
    private bool trialExpiresShowed;

    /// <summary>
    /// Uses a compare-and-swap loop so that concurrent add and remove calls on different threads do
    /// not overwrite each other's changes to the delegate.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        PropertyChangedEventHandler handler = this.propertyChanged;
        PropertyChangedEventHandler previous;
        do
        {
          previous = handler;
          PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine(previous, value);
          handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, combined, previous);
        }
        while (handler != previous);
      }
      remove
      {
        PropertyChangedEventHandler handler = this.propertyChanged;
        PropertyChangedEventHandler previous;
        do
        {
          previous = handler;
          PropertyChangedEventHandler remaining = (PropertyChangedEventHandler) Delegate.Remove(previous, value);
          handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, remaining, previous);
        }
        while (handler != previous);
      }
    }

    [JsonProperty(PropertyName = "Se")]
    public bool SubscriptionExpiredShowed
    {
      get => this.expiredShowed;
      set
      {
        // Setting the current value again returns early, so handlers see only real changes.
        if (this.expiredShowed == value)
          return;
        this.expiredShowed = value;
        this.OnPropertyChanged(nameof (SubscriptionExpiredShowed));
      }
    }

    [JsonProperty(PropertyName = "Setw")]
    public bool SubscriptionExpiredInTwoWeeksShowed
    {
      get => this.expiredInTwoWeeksShowed;
      set
      {
        if (this.expiredInTwoWeeksShowed == value)
          return;
        this.expiredInTwoWeeksShowed = value;
        this.OnPropertyChanged(nameof (SubscriptionExpiredInTwoWeeksShowed));
      }
    }

    [JsonIgnore]
    public bool TrialExpiresShowed
    {
      get => this.trialExpiresShowed;
      set
      {
        if (this.trialExpiresShowed == value)
          return;
        this.trialExpiresShowed = value;
        this.OnPropertyChanged(nameof (TrialExpiresShowed));
      }
    }

    private void OnPropertyChanged(string propertyName)
    {
      // Copied to a local before the null check so that an unsubscribe on another thread cannot
      // leave a null delegate to invoke.
      PropertyChangedEventHandler handler = this.propertyChanged;
      if (handler == null)
        return;
      handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
