/*
 * Keeps licence sessions alive over a WCF channel and runs the timer callbacks that end the
 * application when a licence runs out. LicenseSession keeps a static, lock-guarded registry of
 * sessions. Heartbeat sends a framed request with a fresh random nonce and renews LastContact only
 * when a validated reply echoes that nonce and the licence id. When contact stays lost longer than
 * MaxIdleSeconds, it records a SessionTimeout action, stops the session and re-runs licence
 * handling. ExpiryReminderTask, UsageCheckTask and DaysCheckTask share one pattern: detect expiry,
 * count it in an ExpiryCounter, persist an Expired or MaintenanceExpired action, optionally show a
 * message, then shut down and possibly terminate the process, with DelayedRestartTask as a timed
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;
namespace Licensing2
{
    partial class EmbeddedLicenseProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class LicenseSession
        {
            /// <summary>
            /// Creates the shared sessions registry once per process. Every static method below
            /// that locks takes the lock on this dictionary instance, so replacing it would break
            /// that mutual exclusion.
            /// </summary>
            static LicenseSession()
            {
                App.Internal.Initializer.Touch();
                sessions = new Dictionary<string, EmbeddedLicenseProvider.LicenseSession>();
            }
            /// <summary>
            /// Stores the connection pieces (proxy and factory) next to the licence identity, and
            /// starts the idle clock at construction. The factory is kept so Connect can make a new
            /// channel after the current one is closed.
            /// </summary>
            public LicenseSession(ulong c, byte[] e, System.Guid o, int s, string t, int ascounter, EmbeddedLicenseProvider.LicenseLoader by, ILicensingPayloadService mProxy, System.ServiceModel.ChannelFactory<ILicensingPayloadService> u)
            {
                App.Internal.Initializer.Touch();
                // Each session gets its own random GUID string. Heartbeat later passes it to
                // ReleaseSession when the session times out.
                Password = Guid.NewGuid().ToString();
                ClientId = c;
                Payload = e;
                LicenseId = o;
                MaxIdleSeconds = s;
                ProductName = t;
                Revision = ascounter;
                Options = by;
                Channel = mProxy;
                // Because LastContact starts at now, a session that never gets a valid reply times
                // out MaxIdleSeconds after it was built.
                LastContact = System.DateTime.Now;
                Factory = u;
            }
            /// <summary>
            /// Stops and releases the heartbeat timer, then nulls it so a second call does nothing.
            /// Any exception during Change or Dispose is swallowed.
            /// </summary>
            public void StopTimer()
            {
                if (HeartbeatTimer != null)
                {
                    try
                    {
                        // -1 is Timeout.Infinite for both due time and period, so no further
                        // callbacks are scheduled before the timer is disposed.
                        HeartbeatTimer.Change(-1, -1);
                        HeartbeatTimer.Dispose();
                        HeartbeatTimer = null;
                    }
                    catch (Exception e) { }
                }
            }
            /// <summary>
            /// Halts one session's heartbeat timer but leaves the session and its channel in the
            /// registry. An unknown key is ignored.
            /// </summary>
            internal static void StopSession(string c)
            {
                bool e = false;
                object o = default(object);
                try
                {
                    System.Threading.Monitor.Enter(o = sessions, ref e);
                    if (sessions.ContainsKey(c))
                    {
                        sessions[c].StopTimer();
                    }
                }
                finally
                {
                    if (e)
                    {
                        System.Threading.Monitor.Exit(o);
                    }
                }
            }
            /// <summary>
            /// Returns Count without taking the registry lock.
            /// </summary>
            internal static int GetSessionCount()
            {
                return sessions.Count;
            }
            /// <summary>
            /// Closes every session's channel under the lock and then empties the registry. It does
            /// not call StopTimer on the sessions.
            /// </summary>
            internal static void StopAll()
            {
                bool e = false;
                object o = default(object);
                try
                {
                    System.Threading.Monitor.Enter(o = sessions, ref e);
                    foreach (KeyValuePair<string, EmbeddedLicenseProvider.LicenseSession> entr in sessions)
                    {
                        entr.Value.CloseChannel();
                    }
                    sessions.Clear();
                }
                finally
                {
                    if (e)
                    {
                        System.Threading.Monitor.Exit(o);
                    }
                }
            }
            /// <summary>
            /// Closes the channel and then removes the entry, both under the lock. An unknown key
            /// is ignored.
            /// </summary>
            internal static void RemoveSession(string c)
            {
                bool e = false;
                object o = default(object);
                try
                {
                    System.Threading.Monitor.Enter(o = sessions, ref e);
                    if (sessions.ContainsKey(c))
                    {
                        sessions[c].CloseChannel();
                        sessions.Remove(c);
                    }
                }
                finally
                {
                    if (e)
                    {
                        System.Threading.Monitor.Exit(o);
                    }
                }
            }
            /// <summary>
            /// Empties the registry under the lock without closing any channel or stopping any
            /// timer.
            /// </summary>
            internal static void RemoveAll()
            {
                bool e = false;
                object o = default(object);
                try
                {
                    System.Threading.Monitor.Enter(o = sessions, ref e);
                    sessions.Clear();
                }
                finally
                {
                    if (e)
                    {
                        System.Threading.Monitor.Exit(o);
                    }
                }
            }
            /// <summary>
            /// Adds without taking the lock. Dictionary.Add throws ArgumentException if the key is
            /// already registered.
            /// </summary>
            internal static void Register(string c, EmbeddedLicenseProvider.LicenseSession e)
            {
                sessions.Add(c, e);
            }

            /// <summary>
            /// Shuts the proxy down gracefully where possible and always leaves Channel null
            /// afterwards, so the next Heartbeat will call Connect. Every exception is contained in
            /// here.
            /// </summary>
            internal void CloseChannel()
            {
                IChannel iChannel = null;

                try
                {
                    try
                    {
                        try
                        {
                            if (Channel != null)
                            {
                                iChannel = Channel as IChannel;
                                // Close on a faulted WCF channel throws, so a faulted channel is
                                // aborted instead.
                                if (iChannel.State != CommunicationState.Faulted)
                                {
                                    iChannel.Close();
                                }
                                else
                                {
                                    iChannel.Abort();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // If Close throws, for example on a timeout, Abort tears the channel
                            // down without another network round trip.
                            if (iChannel != null)
                            {
                                iChannel.Abort();
                            }
                        }
                        finally
                        {
                            // Clearing Channel in both finally blocks guarantees a null channel
                            // even if an exception escapes the inner handler.
                            Channel = null;
                        }
                    }
                    catch (Exception ex) { }
                }
                finally
                {
                    Channel = null;
                }
            }
            /// <summary>
            /// Makes a new proxy from Factory. While this runs, the connecting flag makes
            /// overlapping Heartbeat calls return early.
            /// </summary>
            internal void Connect()
            {
                connecting = true;
                try
                {
                    Channel = Factory.CreateChannel();
                }
                catch (Exception e)
                {
                    try
                    {
                        // If the stored factory cannot create a channel, it is replaced by a new
                        // one built from Binding and Endpoint, with the Windows credential applied
                        // when one is set. A later Connect then uses the rebuilt factory.
                        ChannelFactory<ILicensingPayloadService> chf = new ChannelFactory<ILicensingPayloadService>(Binding, new System.ServiceModel.EndpointAddress(new Uri(Endpoint)));
                        if (Credential != null)
                        {
                            chf.Credentials.Windows.ClientCredential = Credential;
                        }
                        Factory = chf;
                        Factory.CreateChannel();
                    }
                    catch (Exception ex) { }
                }
                connecting = false;
            }

            /// <summary>
            /// Sends a heartbeat to every registered session while holding the registry lock. A
            /// slow network call therefore delays every other registry operation until all sessions
            /// are done.
            /// </summary>
            internal static void SendToAll(object c)
            {
                bool e = false;
                object o = default(object);
                try
                {
                    System.Threading.Monitor.Enter(o = sessions, ref e);
                    foreach (KeyValuePair<string, LicenseSession> entr in sessions)
                    {
                        entr.Value.Heartbeat(c);
                    }
                }
                finally
                {
                    if (e)
                    {
                        System.Threading.Monitor.Exit(o);
                    }
                }
            }

            /// <summary>
            /// Sends a heartbeat to one session by key under the registry lock. An unknown key is
            /// ignored.
            /// </summary>
            internal static void SendTo(object c, string e)
            {
                bool o2 = false;
                object o = default(object);
                try
                {
                    System.Threading.Monitor.Enter(o = sessions, ref o2);
                    if (sessions.ContainsKey(e))
                    {
                        sessions[e].Heartbeat(c);
                    }
                }
                finally
                {
                    if (o2)
                    {
                        System.Threading.Monitor.Exit(o);
                    }
                }
            }

            /// <summary>
            /// Runs one keep-alive round trip, then applies the idle timeout. The timeout check
            /// runs even when no channel could be made, so a server that stays unreachable still
            /// ends the session.
            /// </summary>
            internal void Heartbeat(object c)
            {
                // Another thread is rebuilding the channel, so this tick is skipped entirely,
                // including the idle check.
                if (connecting)
                {
                    return;
                }
                // A channel cleared by CloseChannel or a failed earlier tick is recreated here. If
                // Connect fails, Channel stays null and the send is skipped.
                if (Channel == null)
                {
                    Connect();
                }

                if (Channel != null)
                {
                    try
                    {
                        // BitConverter uses the machine's byte order, so these 8 bytes are
                        // little-endian on typical x86/x64 hosts.
                        byte[] regBytes = BitConverter.GetBytes(ClientId);

                        // A fresh 8-byte nonce per call. Only a reply that echoes it counts as
                        // contact, so an old reply cannot renew the session.
                        byte[] managerBytes = new byte[8];
                        using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
                        {
                            rand.GetBytes(managerBytes);
                        }

                        // Request layout: byte 0 is the kind, bytes 1–8 ClientId, 9–16 the nonce,
                        // 17–32 the licence GUID, and 33 onward the Payload. For example, a
                        // 10-byte Payload gives a 43-byte buffer.
                        byte[] buffer = new byte[33 + Payload.Length];
                        // The kind byte is 2 only when the timer state is a boxed true. Null,
                        // false or any other object gives 1.
                        if (c != null && c is bool && (bool)c)
                        {
                            buffer[0] = 2;
                        }
                        else
                        {
                            buffer[0] = 1;
                        }
                        Array.Copy(regBytes, 0, buffer, 1, 8);
                        Array.Copy(managerBytes, 0, buffer, 9, 8);
                        Array.Copy(LicenseId.ToByteArray(), 0, buffer, 17, 16);
                        Array.Copy(Payload, 0, buffer, 33, Payload.Length);

                        byte[] regmessage = Channel.ProcessPayload(buffer);

                        // A null reply or one shorter than 8 bytes is ignored, so LastContact
                        // keeps ageing.
                        if (regmessage != null && regmessage.Length >= 8)
                        {
                            byte[] res = regmessage;
                            if (EmbeddedLicenseProvider.LicenseLoader.ValidateLicense(res))
                            {
                                MemoryStream s = new MemoryStream(res);
                                BinaryReader reader = new BinaryReader(s);
                                s.Position = 0;
                                // The reply starts with an Int32 length, followed by that many
                                // bytes. Everything after them is read as the trailing block
                                // checked below.
                                int l = reader.ReadInt32();
                                byte[] dd = reader.ReadBytes(l);
                                // The trailing length is the total minus the 4-byte prefix minus
                                // the block just read. For example, a 60-byte reply with l = 20
                                // leaves 36 bytes.
                                byte[] ip = reader.ReadBytes((int)s.Length - 4 - dd.Length);
                                reader.Close();
                                // Contact is renewed only when the trailing block carries this
                                // call's nonce and this session's licence id, as compared by
                                // CompareBytes.
                                if (EmbeddedLicenseProvider.CompareBytes(managerBytes, ip, 0, 0, 8) && EmbeddedLicenseProvider.CompareBytes(LicenseId.ToByteArray(), ip, 0, 8, 16))
                                {
                                    LastContact = System.DateTime.Now;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure during the send or parse drops the channel and tries at once
                        // to reconnect. Both steps swallow their own exceptions so the idle check
                        // below still runs.
                        try
                        {
                            CloseChannel();
                        }
                        catch (Exception ex) { }
                        try
                        {
                            Connect();
                        }
                        catch (Exception ex) { }
                    }
                }

                // TotalSeconds includes fractions. With MaxIdleSeconds = 300, a gap of 300.5
                // seconds triggers the timeout.
                if ((System.DateTime.Now - LastContact).TotalSeconds > MaxIdleSeconds)
                {
                    // In deferred mode the SessionTimeout is only queued as PendingAction and
                    // nothing is saved now.
                    if (HostEnvironment.ProtectionRuntime.GetCurrent().IsDeferred == true)
                    {
                        HostEnvironment.ProtectionRuntime.GetCurrent().PendingAction = LicenseActions.LicenseAction.SessionTimeout;
                    }
                    else
                    {
                        // Otherwise the action is written to whichever store the licence came
                        // from, disk or an external assembly. Any other source kind saves nothing.
                        if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.HDD)
                        {
                            HostEnvironment.ProtectionRuntime.GetCurrent().SaveToDisk(LicenseActions.LicenseAction.SessionTimeout);
                        }

                        if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.ExternalAssembly)
                        {
                            HostEnvironment.ProtectionRuntime.GetCurrent().SaveToAssembly(LicenseActions.LicenseAction.SessionTimeout);
                        }
                    }
                    // Teardown order: stop this timer, release the session by its Password,
                    // refresh the runtime, then re-evaluate the licence with the stored loader
                    // options.
                    StopTimer();
                    HostEnvironment.ProtectionRuntime.ReleaseSession(Password);
                    HostEnvironment.ProtectionRuntime.Refresh();
                    HandleLicense(Options);
                }
            }
        }
        /// <summary>
        /// Counts expiry detections against a threshold. When CheckHardware is true, the expiry
        /// action waits until Hits reaches Limit. When it is false, the first hit is enough.
        /// </summary>
        private class ExpiryCounter
        {
            internal int Limit;
            internal int Hits;
            public ExpiryCounter()
            {
                App.Internal.Initializer.Touch();
            }
        }
        /// <summary>
        /// One-shot timer task that applies the expiry action when it fires. The static Instance
        /// slot holds the current task and is cleared by Release.
        /// </summary>
        private class ExpiryReminderTask
        {
            internal static ExpiryReminderTask Instance;
            static ExpiryReminderTask()
            {
                App.Internal.Initializer.Touch();
            }
            public ExpiryReminderTask(EmbeddedLicenseProvider.LicenseLoader c, System.Reflection.Assembly e)
            {
                App.Internal.Initializer.Touch();
                assembly = e;
                options = c;
            }
            /// <summary>
            /// CheckAndNotify uses counters without a null check, so it must be assigned before the
            /// timer can fire.
            /// </summary>
            internal System.Threading.Timer CheckTimer;
            internal ExpiryCounter counters;
            /// <summary>
            /// Ensures this instance adds at most one hit, however many times its callback runs.
            /// </summary>
            bool counted;
            EmbeddedLicenseProvider.LicenseLoader options;
            Assembly assembly;
            /// <summary>
            /// Disposes the timer if there is one and frees the static Instance slot so a new task
            /// can take it.
            /// </summary>
            public void Release()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Timer callback. Every exception is swallowed, so a failure here cannot crash the
            /// timer thread.
            /// </summary>
            internal void CheckAndNotify(object c)
            {
                try
                {
                    // The timer is disposed on its first callback, making this a one-shot check. A
                    // failed Dispose is ignored.
                    CheckTimer.Dispose();
                }
                catch (Exception e) { }
                // The hit is counted before the threshold test, so the same callback that records
                // it can trigger the action.
                if (!counted)
                {
                    counters.Hits++;
                    counted = true;
                }

                try
                {
                    // Example: with CheckHardware true and Limit 3, the action runs only once Hits
                    // is 3 or more. With CheckHardware false, Hits of 1 is enough.
                    if ((options.CheckHardware && counters.Limit <= counters.Hits) || (!options.CheckHardware && counters.Hits > 0))
                    {
                        // Perpetual licences record MaintenanceExpired. All others record Expired.
                        if (options != null && options.Perpetual)
                        {
                            HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.MaintenanceExpired);
                        }
                        else
                        {
                            HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.Expired);
                        }

                        // Persists the action just set, read back through GetAction, to the
                        // licence's own store.
                        if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.HDD)
                        {
                            HostEnvironment.ProtectionRuntime.GetCurrent().SaveToDisk(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                        }

                        if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.ExternalAssembly)
                        {
                            HostEnvironment.ProtectionRuntime.GetCurrent().SaveToAssembly(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                        }

                        // The message is shown only when CheckVolume is true. Its text comes from
                        // options.PublicKey, used as it stands.
                        if (options.CheckVolume == true)
                        {
                            if (options.CheckBios)
                            {
                                if (EmbeddedLicenseProvider.IsInitialized)
                                {
                                    // Schedules a forced shutdown before the message is shown,
                                    // because ShowMessage may wait for the user. The due time is
                                    // ActiveDriveIndex milliseconds, and OnRestartDue disposes the
                                    // timer on its first run.
                                    EmbeddedLicenseProvider.DelayedRestartTask.RestartTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new EmbeddedLicenseProvider.DelayedRestartTask().OnRestartDue), null, EmbeddedLicenseProvider.ActiveDriveIndex, 30000);
                                }
                                try
                                {
                                    // Disables the main window so the user can only deal with the
                                    // message. A failure, such as having no window, is ignored.
                                    EmbeddedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch (Exception ex) { }

                            }
                            string popupStr = options.PublicKey;
                            EmbeddedLicenseProvider.ShowMessage(popupStr);
                        }
                        // Runtime shutdown always follows the action. Process termination with
                        // exit code 1 happens only when CheckBios is set.
                        HostEnvironment.ProtectionRuntime.Shutdown();
                        if (options.CheckBios)
                        {
                            try
                            {
                                EmbeddedLicenseProvider.TerminateProcess(EmbeddedLicenseProvider.GetCurrentProcess(), 1);
                            }
                            catch (Exception ex) { }
                        }
                    }
                }
                catch (Exception e)
                {
                }
            }
        }
        /// <summary>
        /// Fallback that ends the process on a timer, so the app closes even if a blocking message
        /// is never dismissed.
        /// </summary>
        private class DelayedRestartTask
        {
            internal static System.Threading.Timer RestartTimer;
            public DelayedRestartTask()
            {
                App.Internal.Initializer.Touch();
            }
            /// <summary>
            /// Disposes the shared static timer on the first callback so it fires only once, then
            /// shuts down the runtime and terminates the process with exit code 1.
            /// </summary>
            internal void OnRestartDue(object c)
            {
                RestartTimer.Dispose();
                HostEnvironment.ProtectionRuntime.Shutdown();
                try
                {
                    EmbeddedLicenseProvider.TerminateProcess(EmbeddedLicenseProvider.GetCurrentProcess(), 1);
                }
                catch (Exception ex) { }
            }
        }
        /// <summary>
        /// Periodic check that ends the licence once the highest date seen reaches
        /// options.ExpiresOn. It follows the same counter, persist, notify and shutdown flow as
        /// ExpiryReminderTask.
        /// </summary>
        private class UsageCheckTask
        {
            internal static EmbeddedLicenseProvider.UsageCheckTask Instance;
            static UsageCheckTask()
            {
                App.Internal.Initializer.Touch();
            }
            public UsageCheckTask(EmbeddedLicenseProvider.LicenseLoader c, EmbeddedLicenseProvider.LicenseData2 e, System.Type o, byte[] s, byte[] t)
            {
                App.Internal.Initializer.Touch();
                FirstData = new byte[0];
                SecondData = new byte[0];
                options = c;
                state = e;
                checkType = o;
                FirstData = s;
                SecondData = t;
            }
            internal System.Threading.Timer CheckTimer;
            internal ExpiryCounter counters;
            bool counted = false;
            EmbeddedLicenseProvider.LicenseLoader options;
            EmbeddedLicenseProvider.LicenseData2 state;
            private System.Type checkType;
            private byte[] FirstData;
            private byte[] SecondData;

            public void Release()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Runs under EmbeddedLicenseProvider.SyncRoot, so it cannot interleave with other code
            /// that holds that lock while state is read and written.
            /// </summary>
            internal void CheckUsage(object c)
            {
                bool lockTaken = false;
                object lockObject = default(object);
                try
                {
                    System.Threading.Monitor.Enter(lockObject = EmbeddedLicenseProvider.SyncRoot, ref lockTaken);
                    // IssuedAt works as a high-water mark. It moves forward to now and is saved
                    // only when the clock is not behind it. Example: if IssuedAt is 10:00 and the
                    // clock is set back to 09:00, IssuedAt stays 10:00.
                    if (System.DateTime.Compare(System.DateTime.Now, state.IssuedAt) >= 0)
                    {
                        state.IssuedAt = System.DateTime.Now;
                        EmbeddedLicenseProvider.WriteState(ref state, checkType, true, null);
                    }

                    // Because the stored high-water mark is compared rather than the live clock,
                    // setting the clock back does not undo an expiry.
                    if (state.IssuedAt >= options.ExpiresOn)
                    {
                        if (!counted)
                        {
                            counters.Hits++;
                            counted = true;
                        }

                        if ((options.CheckHardware && counters.Limit <= counters.Hits) || (!options.CheckHardware && counters.Hits > 0))
                        {
                            try
                            {
                                if (options != null && options.Perpetual)
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.MaintenanceExpired);
                                }
                                else
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.Expired);
                                }

                                if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.HDD)
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SaveToDisk(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                                }

                                if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.ExternalAssembly)
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SaveToAssembly(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                                }
                                // Unlike ExpiryReminderTask, this periodic timer is disposed only
                                // once the action has been taken.
                                CheckTimer.Dispose();


                                // When Anonymous is true, the template in options.Company has its
                                // two tokens replaced with the expiry date and the current time
                                // before it is shown.
                                if (options.Anonymous == true)
                                {
                                    string popupStr = options.Company;
                                    popupStr = popupStr.Replace(MessageTokens.ConfigKey19, options.ExpiresOn + "");
                                    popupStr = popupStr.Replace(MessageTokens.ConfigKey20, System.DateTime.Now.ToString() + "");

                                    if (options.CheckBios)
                                    {
                                        if (EmbeddedLicenseProvider.IsInitialized)
                                        {
                                            EmbeddedLicenseProvider.DelayedRestartTask.RestartTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new EmbeddedLicenseProvider.DelayedRestartTask().OnRestartDue), null, EmbeddedLicenseProvider.ActiveDriveIndex, 30000);
                                        }
                                        try
                                        {
                                            EmbeddedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch (Exception ex) { }

                                    }
                                    EmbeddedLicenseProvider.ShowMessage(popupStr);
                                }
                                // The return exits through finally, so the lock is released. Any
                                // exception in this block is swallowed, and the next tick tries
                                // again.
                                HostEnvironment.ProtectionRuntime.Shutdown();
                                if (options.CheckBios)
                                {
                                    try
                                    {
                                        EmbeddedLicenseProvider.TerminateProcess(EmbeddedLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch (Exception ex) { }
                                }
                                return;
                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(lockObject);
                    }
                }
            }
        }
        /// <summary>
        /// Periodic trial-day counter. It adds whole elapsed days to state.TrialDays, saves them,
        /// and takes the expiry action once the count exceeds options.Build.
        /// </summary>
        private class DaysCheckTask
        {
            internal static EmbeddedLicenseProvider.DaysCheckTask Instance;
            static DaysCheckTask()
            {
                App.Internal.Initializer.Touch();
            }
            public DaysCheckTask(EmbeddedLicenseProvider.LicenseLoader c, EmbeddedLicenseProvider.LicenseData2 e, System.Type o, byte[] s, byte[] t)
            {
                App.Internal.Initializer.Touch();
                FirstData = new byte[0];
                SecondData = new byte[0];
                options = c;
                state = e;
                checkType = o;
                FirstData = s;
                SecondData = t;
            }
            internal System.Threading.Timer CheckTimer;
            EmbeddedLicenseProvider.LicenseLoader options;
            EmbeddedLicenseProvider.LicenseData2 state;
            internal ExpiryCounter counters;
            bool counted = false;
            private System.Type checkType;
            private byte[] FirstData;
            private byte[] SecondData;
            public void Release()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Holds the SyncRoot lock while it reads, updates and saves state.
            /// </summary>
            internal void CheckDays(object c)
            {
                bool lockTaken = false;
                object lockObject = default(object);
                try
                {
                    System.Threading.Monitor.Enter(lockObject = EmbeddedLicenseProvider.SyncRoot, ref lockTaken);
                    int tmpCount = state.TrialDays;
                    // This is true exactly when at least one whole day has passed since
                    // LastChecked, in either direction. TimeSpan.Days truncates, so 36 hours
                    // counts as 1 and 23 hours as 0.
                    if (tmpCount != (state.TrialDays + System.Math.Abs((System.DateTime.Now.Subtract(state.LastChecked).Days))))
                    {
                        System.DateTime newTime = System.DateTime.Now;
                        // Days are added only when the clock has moved forward. Example: TrialDays
                        // 5 and LastChecked 2 days 3 hours ago gives 7.
                        if (newTime.CompareTo(state.LastChecked) > 0)
                        {
                            state.TrialDays += System.Math.Abs((System.DateTime.Now.Subtract(state.LastChecked).Days));
                        }
                        // LastChecked resets to now even when the clock went back. The 3 leftover
                        // hours in the example above are dropped.
                        state.LastChecked = System.DateTime.Now;
                        HostEnvironment.ProtectionRuntime.GetCurrent().SetDaysUsed(state.TrialDays);

                        EmbeddedLicenseProvider.WriteState(ref state, checkType, true, null);

                    }

                    // The action starts only when TrialDays is strictly greater than
                    // options.Build, so equal counts still run.
                    if (state.TrialDays > options.Build)
                    {

                        if (!counted)
                        {
                            counters.Hits++;
                            counted = true;
                        }

                        if ((options.CheckHardware && counters.Limit <= counters.Hits) || (!options.CheckHardware && counters.Hits > 0))
                        {
                            try
                            {
                                if (options != null && options.Perpetual)
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.MaintenanceExpired);
                                }
                                else
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SetAction(LicenseActions.LicenseAction.Expired);
                                }

                                if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.HDD)
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SaveToDisk(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                                }

                                if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.ExternalAssembly)
                                {
                                    HostEnvironment.ProtectionRuntime.GetCurrent().SaveToAssembly(HostEnvironment.ProtectionRuntime.GetCurrent().GetAction());
                                }
                                CheckTimer.Dispose();


                                if (options.CheckMemory == true)
                                {
                                    // Remaining days are clamped at zero. Example: Build 30 and
                                    // TrialDays 32 gives -2, shown as 0.
                                    int dr = options.Build - state.TrialDays;
                                    if (dr < 0)
                                    {
                                        dr = 0;
                                    }
                                    // When CheckMemory is true, the template in
                                    // options.ActivationUrl is filled with days used,
                                    // options.Build, and days remaining.
                                    string popupStr = options.ActivationUrl;
                                    popupStr = popupStr.Replace(MessageTokens.ConfigKey15, state.TrialDays + "");
                                    popupStr = popupStr.Replace(MessageTokens.ConfigKey18, options.Build + "");
                                    popupStr = popupStr.Replace(MessageTokens.ConfigKey16, dr + "");

                                    if (options.CheckBios)
                                    {
                                        if (EmbeddedLicenseProvider.IsInitialized)
                                        {
                                            EmbeddedLicenseProvider.DelayedRestartTask.RestartTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new EmbeddedLicenseProvider.DelayedRestartTask().OnRestartDue), null, EmbeddedLicenseProvider.ActiveDriveIndex, 30000);
                                        }
                                        try
                                        {
                                            EmbeddedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch (Exception ex) { }

                                    }
                                    EmbeddedLicenseProvider.ShowMessage(popupStr);
                                }
                                HostEnvironment.ProtectionRuntime.Shutdown();
                                if (options.CheckBios)
                                {
                                    try
                                    {
                                        EmbeddedLicenseProvider.TerminateProcess(EmbeddedLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch (Exception ex) { }
                                }
                                return;
                            }
                            catch (Exception e)
                            {
                            }
                        }

                    }
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(lockObject);
                }
            }
        }
        private partial class ExpirationTask
        {
            /// <summary>
            /// Holds the current task. Release clears it.
            /// </summary>
            internal static EmbeddedLicenseProvider.ExpirationTask Instance;
            /// <summary>
            /// Disposes the timer if set and clears Instance, so a new ExpirationTask can take the
            /// slot.
            /// </summary>
            public void Release()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }
            /// <summary>
            /// Stores the loader options, state, type and two byte arrays. The empty arrays set
            /// first are replaced by s and t.
            /// </summary>
            public ExpirationTask(EmbeddedLicenseProvider.LicenseLoader c, EmbeddedLicenseProvider.LicenseData2 e, System.Type o, byte[] s, byte[] t)
            {
                App.Internal.Initializer.Touch();
                FirstData = new byte[0];
                SecondData = new byte[0];
                options = c;
                state = e;
                checkType = o;
                FirstData = s;
                SecondData = t;
            }
            internal System.Threading.Timer CheckTimer;
            EmbeddedLicenseProvider.LicenseLoader options;
            EmbeddedLicenseProvider.LicenseData2 state;
            /// <summary>
            /// Expiry threshold counter for this task, assigned after construction. The counted
            /// flag limits this instance to one hit.
            /// </summary>
            internal ExpiryCounter counter;
            bool counted = false;
            private System.Type checkType;
            private byte[] FirstData;
            private byte[] SecondData;
        }
    }
}
