using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using Devart.Shell;
using Timer = System.Timers.Timer;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Holds all WaitContainer - Time pairs, used by async waiting
  /// </summary>
  public static class WaitControlExtension
  {
    /// <summary>
    /// Delay in milliseconds. Operations that end within 500 ms never show the overlay.
    /// </summary>
    private const double Delay = 500;

    private static Dictionary<IWaitContainer, Timer> waitList;

    /// <summary>
    /// Guards waitList, because timers elapse on thread-pool threads while Begin and End run on
    /// callers' threads.
    /// </summary>
    private static object key;

    static WaitControlExtension()
    {
      key = new object();
      waitList = new Dictionary<IWaitContainer, Timer>();
    }

    #region E x t e n s i o n   m e t h o d s

    /// <summary>
    /// Begin of wait operation, shows standard wait control after Delay
    /// </summary>
    /// <param name="parent">Wait container to be notified</param>
    public static void BeginWaiting(this IWaitContainer parent)
    {
      lock (key)
      {
        Timer timer;
        // Calling BeginWaiting again for the same container restarts its delay. There is never
        // more than one timer per container.
        if (waitList.TryGetValue(parent, out timer))
        {
          // extending: restart existing timer
          timer.Stop();
        }
        else
        {
          timer = new System.Timers.Timer(Delay)
          {
            AutoReset = false,
          };

          timer.Elapsed += new ElapsedEventHandler(OnTimeDelay);
          waitList.Add(parent, timer);
        }

        timer.Start();
      }
    }

    /// <summary>
    /// Ends wait operation, switches the standard wait control immediately
    /// </summary>
    /// <param name="parent">Wait container to be notified</param>
    public static void EndWaiting(this IWaitContainer parent)
    {
      lock (key)
      {
        Timer timer;
        if (waitList.TryGetValue(parent, out timer))
        {
          // remove timer from collection, stop it and destroy it along with its event
          waitList.Remove(parent);
          timer.Stop();
          timer.Elapsed -= new ElapsedEventHandler(OnTimeDelay);
          timer.Dispose();
        }
      }

      // Runs even when no timer was found, so EndWaiting always hides the overlay and re-enables
      // the container.
      SetControl(parent, false);
    }

    /// <summary>
    /// Checks if wait container is still waiting operation completion.
    /// </summary>
    /// <param name="parent">Container to check</param>
    /// <returns>True if "wait" state, false otherwise</returns>
    public static bool IsWaiting(this IWaitContainer parent)
    {
      lock (key)
      {
        return waitList.ContainsKey(parent);
      }
    }
    #endregion

    #region P r i v a t e   m e t h o d s

    private static void OnTimeDelay(object sender, ElapsedEventArgs e)
    {
      // find the container of the elapsed timer, set standard control visible
      IWaitContainer container = null;
      lock (key)
      {
        // This looks up the container by its timer. If EndWaiting has already removed the timer,
        // container stays null and the overlay is not shown.
        foreach(KeyValuePair<IWaitContainer, Timer> item in waitList)
        {
          if (item.Value == sender)
          {
            container = item.Key;
          }
        }
      }

      if (container != null)
      {
        ServiceManager.SyncInvoke.Invoke((Action)(() =>
          {
            lock (key)
            {
              Timer current;
              if (waitList.TryGetValue(container, out current) && current == sender)
              {
                container.WaitControl.Visible = true;
                container.Enabled = false;
              }
            }
          }), null);
      }
    }

    private static void SetControl(IWaitContainer parent, bool enable)
    {
      // Marshalled through SyncInvoke because OnTimeDelay runs off the UI thread. The container is
      // disabled while the overlay is shown.
      ServiceManager.SyncInvoke.Invoke(() =>
        {
            parent.WaitControl.Visible = enable;
            parent.Enabled = !enable;
        }, null);
    }
    #endregion
  }
}
