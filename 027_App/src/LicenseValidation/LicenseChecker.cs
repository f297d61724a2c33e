/*
 * Fetches a product's license status on a background task and caches it for a period taken from
 * the license manager parameters. GetLicenseStatusAsync returns the running task if a load is in
 * progress, or a completed task if the cache is still fresh. Otherwise it starts LoadStatus, which
 * asks the registered status provider, stores the result and raises StatusChanged. Refresh clears
 * the cache so the next request loads again. The pending task and the cache are shared between the
 * caller's thread and the background task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Components;
using Devart.LicensingService;
using Devart.Shell;
using f;
using LicenseActivation;
using Licensing.Events;
using Licensing.Providers;

namespace LicenseValidation
{
  internal class LicenseChecker : ILicenseStatusNotifier
  {
    private Task<LisenseStatus> pendingTask;
    private LicenseChecker.CachedStatus cachedStatus;
    private EventHandler<StatusChangedEventArgs> statusChanged;

    /// <summary>
    /// Subscribers are added and removed with a compare-and-swap loop. The loop retries until no
    /// other thread has changed the delegate between the read and the swap, so concurrent
    /// subscriptions are not lost.
    /// </summary>
    public event EventHandler<StatusChangedEventArgs> StatusChanged
    {
      add
      {
        EventHandler<StatusChangedEventArgs> handler = this.statusChanged;
        EventHandler<StatusChangedEventArgs> previous;
        do
        {
          previous = handler;
          EventHandler<StatusChangedEventArgs> combined = (EventHandler<StatusChangedEventArgs>) Delegate.Combine(previous, value);
          handler = Interlocked.CompareExchange<EventHandler<StatusChangedEventArgs>>(ref this.statusChanged, combined, previous);
        }
        while (handler != previous);
      }
      remove
      {
        EventHandler<StatusChangedEventArgs> handler = this.statusChanged;
        EventHandler<StatusChangedEventArgs> previous;
        do
        {
          previous = handler;
          EventHandler<StatusChangedEventArgs> remaining = (EventHandler<StatusChangedEventArgs>) Delegate.Remove(previous, value);
          handler = Interlocked.CompareExchange<EventHandler<StatusChangedEventArgs>>(ref this.statusChanged, remaining, previous);
        }
        while (handler != previous);
      }
    }

    public void Refresh() => this.cachedStatus = null;

    private bool IsCacheStale() => this.cachedStatus == null || this.cachedStatus.IsExpired();

    public Task<LisenseStatus> GetLicenseStatusAsync(
      LicenseManager2 parameters,
      IProductInfo product,
      string licenseNumber,
      string hardwareId)
    {
      // While a load is running, callers get that same task even if they passed a different
      // product, license number or hardware ID.
      if (this.pendingTask != null && !this.pendingTask.IsCompleted)
        return this.pendingTask;
      if (!this.IsCacheStale())
        return Task.FromResult<LisenseStatus>(this.cachedStatus.GetStatus());
      return this.pendingTask = Task.Factory.StartNew<LisenseStatus>(() => this.LoadStatus(parameters, product, licenseNumber, hardwareId));
    }

    private LisenseStatus LoadStatus(LicenseManager2 parameters, IProductInfo product, string licenseNumber, string hardwareId)
    {
      // Rechecked on the worker so that a cache filled after the task was scheduled is used,
      // instead of calling the provider again.
      if (this.IsCacheStale())
      {
        LisenseStatus status = ComponentRegistry.Resolve<ILicenseStatusProvider>(Array.Empty<object>()).GetLicenseStatus(parameters, product, licenseNumber, hardwareId);
        this.cachedStatus = new LicenseChecker.CachedStatus(status, parameters.GetCheckStatusPeriod());
        // The delegate is copied to a local so that an unsubscribe on another thread between the
        // null check and the call cannot lead to invoking null.
        EventHandler<StatusChangedEventArgs> handler = this.statusChanged;
        if (handler != null)
          handler(this, new StatusChangedEventArgs(product, this.cachedStatus.GetStatus()));
      }
      return this.cachedStatus.GetStatus();
    }

    private class CachedStatus
    {
      private readonly LisenseStatus status;
      private readonly DateTime expirationDate;

      /// <summary>
      /// The status stays valid for the given number of minutes from now, in local time. For
      /// example, with 30 minutes IsExpired turns true only once the clock passes that instant.
      /// </summary>
      public CachedStatus(LisenseStatus status, int minutes)
      {
        this.status = status;
        this.expirationDate = DateTime.Now.AddMinutes(minutes);
      }

      public LisenseStatus GetStatus() => this.status;

      public bool IsExpired() => DateTime.Now > this.ExpirationDate;

      public DateTime ExpirationDate => this.expirationDate;
    }
  }
}
