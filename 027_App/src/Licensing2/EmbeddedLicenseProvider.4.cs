using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Licensing2
{
	internal partial class EmbeddedLicenseProvider : LicenseProvider
	{
		internal partial class LicenseLoader
		{
			private static readonly int[] FieldKeyIds = new int[72]
			{
				6682, 6726, 6760, 6802, 6830, 6850, 6872, 6894, 6920, 6948,
				6958, 6968, 6980, 6988, 7012, 7038, 7064, 7074, 7096, 7124,
				7144, 7174, 7208, 7242, 7266, 7310, 7342, 7380, 7412, 7456,
				7488, 7532, 7556, 7592, 7610, 7640, 7664, 7700, 7722, 7756,
				7772, 7820, 7874, 7900, 7934, 7982, 8008, 8034, 8072, 8118,
				8154, 8184, 8208, 8248, 8288, 8332, 8364, 8402, 8440, 8490,
				8548, 8596, 8638, 8674, 8726, 8782, 8834, 8878, 8908, 8952,
				8996, 9022
			};

			private static Dictionary<string, int> fieldIndex;

			private static Dictionary<string, int> GetFieldIndex()
			{
				if (fieldIndex == null)
				{
					Dictionary<string, int> index = new Dictionary<string, int>(FieldKeyIds.Length);
					for (int i = 0; i < FieldKeyIds.Length; i++)
					{
						index.Add(aw.StringResolver.Get(FieldKeyIds[i]), i);
					}
					fieldIndex = index;
				}
				return fieldIndex;
			}

			internal bool ParseLicense(byte[] c)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(c);
					byte[] bytes;
					using (BinaryReader binaryReader = new BinaryReader(memoryStream))
					{
						memoryStream.Position = 0L;
						byte[] array = binaryReader.ReadBytes(binaryReader.ReadInt32());
						bytes = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - array.Length));
					}
					string text = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
					Entries.Clear();
					Attributes.Clear();
					string[] array2 = text.Split(new char[1]
					{
						'|'
					});
					bool found = false;
					Dictionary<string, int> index = GetFieldIndex();
					for (int num = 0; num < array2.Length / 2; num++)
					{
						string key = array2[num * 2];
						string value = array2[num * 2 + 1];
						int field;
						if (key == null || !index.TryGetValue(key, out field))
						{
							continue;
						}
						switch (field)
						{
						case 0:
							ShowNotice = ParseBool(value);
							found = true;
							break;
						case 1:
							CanRun = ParseBool(value);
							found = true;
							break;
						case 2:
							ReferenceText = ParseString(value);
							found = true;
							break;
						case 3:
							DisplayName = ParseString(value);
							found = true;
							break;
						case 4:
							CheckOnStart = ParseBool(value);
							found = true;
							break;
						case 5:
							Licensed = ParseBool(value);
							found = true;
							break;
						case 6:
							AllowOffline = ParseBool(value);
							found = true;
							break;
						case 7:
							NetworkEnabled = ParseBool(value);
							found = true;
							break;
						case 8:
							EnableTrial = ParseBool(value);
							found = true;
							break;
						case 9:
							Activated = ParseBool(value);
							break;
						case 10:
							Locked = ParseBool(value);
							break;
						case 11:
							Hidden = ParseBool(value);
							break;
						case 12:
							RequireNetwork = ParseBool(value);
							break;
						case 13:
							LogEvents = ParseBool(value);
							found = true;
							break;
						case 14:
							Perpetual = ParseBool(value);
							found = true;
							break;
						case 15:
							box = ParseString(value);
							found = true;
							break;
						case 16:
							AllowTrialReset = ParseBool(value);
							break;
						case 17:
							IsEnabled = ParseBool(value);
							found = true;
							break;
						case 18:
							AllowRenewal = ParseBool(value);
							found = true;
							break;
						case 19:
							Shared = ParseBool(value);
							found = true;
							break;
						case 20:
							Prefix = ParseString(value);
							found = true;
							break;
						case 21:
							AutoUpdate = ParseBool(value);
							found = true;
							break;
						case 22:
							KeyLength = ParseInt(value);
							found = true;
							break;
						case 23:
							DefaultEdition = ParseString(value);
							found = true;
							break;
						case 24:
							GraceDays = ParseInt(value);
							found = true;
							break;
						case 25:
							Minor = ParseInt(value);
							found = true;
							break;
						case 26:
							CacheResult = ParseBool(value);
							found = true;
							break;
						case 27:
							Reporting = ParseBool(value);
							found = true;
							break;
						case 28:
							Build = ParseInt(value);
							found = true;
							break;
						case 29:
							Metered = ParseBool(value);
							found = true;
							break;
						case 30:
							ExpiresOn = ParseDate(value);
							found = true;
							break;
						case 31:
							Floating = ParseBool(value);
							found = true;
							break;
						case 32:
							GraceDays2 = ParseInt(value);
							found = true;
							break;
						case 33:
							Audited = ParseBool(value);
							found = true;
							break;
						case 34:
							PollIntervalMinutes = ParseInt(value);
							found = true;
							break;
						case 35:
							AllowClockSkew = ParseBool(value);
							found = true;
							break;
						case 36:
							Interval = ParseInt(value);
							found = true;
							break;
						case 37:
							ForceRecheck = ParseBool(value);
							found = true;
							break;
						case 38:
							MinimumRevision = ParseInt(value);
							found = true;
							break;
						case 39:
							Renewable = ParseBool(value);
							found = true;
							break;
						case 40:
							CheckHardware = ParseBool(value);
							found = true;
							break;
						case 41:
							CheckDisk = ParseBool(value);
							found = true;
							break;
						case 42:
							CheckBoard = ParseBool(value);
							found = true;
							break;
						case 43:
							CheckBios = ParseBool(value);
							found = true;
							break;
						case 44:
							Cached = ParseBool(value);
							found = true;
							break;
						case 45:
							CheckMemory = ParseBool(value);
							break;
						case 46:
							Anonymous = ParseBool(value);
							break;
						case 47:
							CheckMac = ParseBool(value);
							found = true;
							break;
						case 48:
							CheckUser = ParseBool(value);
							found = true;
							break;
						case 49:
							CheckMachine = ParseBool(value);
							found = true;
							break;
						case 50:
							CheckRegistry = ParseBool(value);
							found = true;
							break;
						case 51:
							CheckProcess = ParseBool(value);
							found = true;
							break;
						case 52:
							CheckSmbios = ParseBool(value);
							found = true;
							break;
						case 53:
							CheckLocale = ParseBool(value);
							found = true;
							break;
						case 54:
							CheckDomain = ParseBool(value);
							found = true;
							break;
						case 55:
							CheckVolume = ParseBool(value);
							found = true;
							break;
						case 56:
							ActivationUrl = ParseString(value);
							found = true;
							break;
						case 57:
							Company = ParseString(value);
							found = true;
							break;
						case 58:
							Contact = ParseString(value);
							found = true;
							break;
						case 59:
							DeactivationUrl = ParseString(value);
							break;
						case 60:
							Address = ParseString(value);
							break;
						case 61:
							Phone = ParseString(value);
							break;
						case 62:
							HelpText = ParseString(value);
							break;
						case 63:
							SignatureSalt = ParseString(value);
							break;
						case 64:
							FooterText = ParseString(value);
							break;
						case 65:
							Footer = ParseString(value);
							break;
						case 66:
							PublicKey = ParseString(value);
							break;
						case 67:
							KeepBackups = ParseBool(value);
							break;
						case 68:
							Rank = ParseInt(value);
							break;
						case 69:
							LastError = ParseString(value);
							found = true;
							break;
						case 70:
							Signature = ParseString(value);
							found = true;
							break;
						case 71:
							found = true;
							string[] array3 = ParseString(value).Split(new char[1]
							{
								'|'
							});
							for (int i = 0; i < array3.Length / 2; i++)
							{
								Attributes.Add(array3[i * 2].Replace(aw.StringResolver.Get(9052), aw.StringResolver.Get(4064)), array3[i * 2 + 1].Replace(aw.StringResolver.Get(9052), aw.StringResolver.Get(4064)));
							}
							break;
						}
					}
					if (!found)
					{
						return false;
					}
					if (Reporting | Metered | Floating | Audited | AllowClockSkew | ForceRecheck)
					{
						Renewable = false;
					}
					if (CheckOnStart)
					{
						ReferenceText = DisplayName;
					}
					return true;
				}
				catch
				{
					return false;
				}
			}

			internal bool ParseBool(string c)
			{
				if (c == aw.StringResolver.Get(296))
				{
					return true;
				}
				return false;
			}

			internal int ParseInt(string c)
			{
				return Convert.ToInt32(c);
			}

			internal string ParseString(string c)
			{
				if (c.Length != 0)
				{
					byte[] bytes = Convert.FromBase64String(c);
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}

			internal DateTime ParseDate(string c)
			{
				string s = c.Substring(0, 4);
				string s2 = c.Substring(4, 2);
				string s3 = c.Substring(6, 2);
				string s4 = aw.StringResolver.Get(4048);
				string s5 = aw.StringResolver.Get(296);
				if (c.Length > 8)
				{
					s4 = c.Substring(8, 2);
					s5 = c.Substring(10, 2);
				}
				bool num = c.EndsWith(aw.StringResolver.Get(4054));
				if (num)
				{
					return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(s5), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(s5), 0);
			}

			internal static bool AlwaysTrue()
			{
				return true;
			}

			internal static bool AlwaysFalse()
			{
				return false;
			}
		}

		internal class ActivationProxy
		{
			private object client;

			public ActivationProxy(string c)
			{
				client = new ActivationSoapClient(c);
			}

			public byte[] Activate2(byte[] c)
			{
				return ((ActivationSoapClient)client).Activate(c);
			}
		}

		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DebuggerStepThrough]
		[WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
		[DesignerCategory("code")]
		internal class ActivationSoapClient : SoapHttpClientProtocol
		{
			private SendOrPostCallback activateOperationCompleted;

			private ActivateCompletedHandler activateCompletedHandler;

			public ActivationSoapClient(string c)
			{
				base.Url = c;
			}

			public event ActivateCompletedHandler ActivateCompleted
			{
				add
				{
					ActivateCompletedHandler handler = activateCompletedHandler;
					ActivateCompletedHandler original;
					do
					{
						original = handler;
						ActivateCompletedHandler combined = (ActivateCompletedHandler)Delegate.Combine(original, value);
						handler = Interlocked.CompareExchange(ref activateCompletedHandler, combined, original);
					}
					while ((object)handler != original);
				}
				remove
				{
					ActivateCompletedHandler handler = activateCompletedHandler;
					ActivateCompletedHandler original;
					do
					{
						original = handler;
						ActivateCompletedHandler combined = (ActivateCompletedHandler)Delegate.Remove(original, value);
						handler = Interlocked.CompareExchange(ref activateCompletedHandler, combined, original);
					}
					while ((object)handler != original);
				}
			}

			[SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
			[return: XmlElement(DataType = "base64Binary")]
			public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
			{
				return (byte[])Invoke(aw.StringResolver.Get(9068), new object[1]
				{
					license
				})[0];
			}

			public IAsyncResult BeginActivate(byte[] c, AsyncCallback e, object o)
			{
				return BeginInvoke(aw.StringResolver.Get(9068), new object[1]
				{
					c
				}, e, o);
			}

			public byte[] EndActivate(IAsyncResult c)
			{
				return (byte[])EndInvoke(c)[0];
			}

			public void ActivateAsync(byte[] c)
			{
				ActivateAsyncWithState(c, null);
			}

			public void ActivateAsyncWithState(byte[] c, object e)
			{
				if (activateOperationCompleted == null)
				{
					activateOperationCompleted = OnActivateCompleted;
				}
				InvokeAsync(aw.StringResolver.Get(9068), new object[1]
				{
					c
				}, activateOperationCompleted, e);
			}

			private void OnActivateCompleted(object c)
			{
				if (activateCompletedHandler != null)
				{
					InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)c;
					activateCompletedHandler(this, new ActivateCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
				}
			}

			public void CancelActivate(object c)
			{
				CancelAsync(c);
			}
		}

		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DebuggerStepThrough]
		[DesignerCategory("code")]
		internal class ActivateCompletedEventArgs : AsyncCompletedEventArgs
		{
			private object[] activationResults;

			internal ActivateCompletedEventArgs(object[] c, Exception e, bool o, object s)
				: base(e, o, s)
			{
				activationResults = c;
			}

			[SpecialName]
			public byte[] License()
			{
				RaiseExceptionIfNecessary();
				return (byte[])activationResults[0];
			}
		}

		internal class LicenseHeartbeat
		{
			internal static LicenseHeartbeat Instance;

			internal Timer PingTimer;

			private ulong machineId;

			private byte[] licenseKey;

			private int timeoutSeconds;

			private string serverUrl;

			private DateTime lastSeen;

			private Guid sessionId;

			private int retryCount;

			private LicenseLoader licenseData;

			internal static void ProcessLicense(LicenseLoader c)
			{
				if (c.CheckDomain)
				{
					string text = c.FooterText;
					if (c.CheckBios)
					{
						if (IsInitialized)
						{
							DelayedRestartTask.RestartTimer = new Timer(new DelayedRestartTask().OnRestartDue, null, ActiveDriveIndex, 30000);
						}
						try
						{
							EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
						catch
						{
						}
					}
					ShowMessage(text);
				}
				HostEnvironment.ProtectionRuntime.Shutdown();
				if (c.CheckBios)
				{
					try
					{
						TerminateProcess(GetCurrentProcess(), 1);
					}
					catch
					{
					}
				}
			}

			public LicenseHeartbeat(ulong c, byte[] e, Guid o, int s, string t, int @as, LicenseLoader by)
			{
				machineId = c;
				licenseKey = e;
				sessionId = o;
				timeoutSeconds = s;
				serverUrl = t;
				retryCount = @as;
				licenseData = by;
				lastSeen = DateTime.Now;
			}

			public void StopPing()
			{
				if (PingTimer != null)
				{
					try
					{
						PingTimer.Change(-1, -1);
						PingTimer.Dispose();
						PingTimer = null;
					}
					catch
					{
					}
				}
				Instance = null;
			}

			internal void SendHeartbeat()
			{
				try
				{
					byte[] value = BitConverter.GetBytes(machineId);
					byte[] array = new byte[8];
					using (RandomNumberGenerator random = RandomNumberGenerator.Create())
					{
						random.GetBytes(array);
					}
					byte[] array2 = new byte[33 + licenseKey.Length];
					array2[0] = 2;
					Array.Copy(value, 0, array2, 1, 8);
					Array.Copy(array, 0, array2, 9, 8);
					Array.Copy(sessionId.ToByteArray(), 0, array2, 17, 16);
					Array.Copy(licenseKey, 0, array2, 33, licenseKey.Length);
					ActivationProxy proxy = new ActivationProxy(serverUrl);
					byte[] array3 = proxy.Activate2(array2);
					if (array3 != null && array3.Length >= 8)
					{
						byte[] array4 = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = aw.StringResolver.CreateCipher();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(KeyMaterial, ChecksumBytes);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
						cryptoStream.Write(array3, 0, array3.Length);
						cryptoStream.FlushFinalBlock();
						array4 = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						if (array4 != null && array4.Length == 8 && CompareBytes(array4, array, 0, 0, 8))
						{
							lastSeen = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}

			internal void CheckHeartbeat(object c)
			{
				if ((DateTime.Now - lastSeen).TotalSeconds > (double)timeoutSeconds)
				{
					if (HostEnvironment.ProtectionRuntime.GetCurrent().IsDeferred)
					{
						HostEnvironment.ProtectionRuntime.GetCurrent().PendingAction = LicenseActions.LicenseAction.ConnectionLost;
					}
					else
					{
						if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.HDD)
						{
							HostEnvironment.ProtectionRuntime.GetCurrent().SaveToDisk(LicenseActions.LicenseAction.ConnectionLost);
						}
						if (HostEnvironment.ProtectionRuntime.GetCurrent().GetSourceKind() == Licensing.Storage.LicenseSourceKind.ExternalAssembly)
						{
							HostEnvironment.ProtectionRuntime.GetCurrent().SaveToAssembly(LicenseActions.LicenseAction.ConnectionLost);
						}
					}
					StopPing();
					HostEnvironment.ProtectionRuntime.Refresh();
					ProcessLicense(licenseData);
				}
				else
				{
					try
					{
						byte[] value = BitConverter.GetBytes(machineId);
						byte[] array = new byte[8];
						using (RandomNumberGenerator random = RandomNumberGenerator.Create())
						{
							random.GetBytes(array);
						}
						byte[] array2 = new byte[33 + licenseKey.Length];
						array2[0] = 1;
						Array.Copy(value, 0, array2, 1, 8);
						Array.Copy(array, 0, array2, 9, 8);
						Array.Copy(sessionId.ToByteArray(), 0, array2, 17, 16);
						Array.Copy(licenseKey, 0, array2, 33, licenseKey.Length);
						ActivationProxy proxy = new ActivationProxy(serverUrl);
						byte[] array3 = proxy.Activate2(array2);
						if (array3 != null && array3.Length >= 8)
						{
							byte[] array4 = new byte[0];
							SymmetricAlgorithm symmetricAlgorithm = aw.StringResolver.CreateCipher();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(KeyMaterial, ChecksumBytes);
							MemoryStream memoryStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
							cryptoStream.Write(array3, 0, array3.Length);
							cryptoStream.FlushFinalBlock();
							array4 = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
							if (array4 != null && array4.Length == 8 && CompareBytes(array4, array, 0, 0, 8))
							{
								lastSeen = DateTime.Now;
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		private class LicenseCheckTimer
		{
			internal static Timer CheckTimer;

			private static bool fired;

			private static object syncLock;

			internal static void OnTick(object c)
			{
				bool lockTaken = false;
				object obj = default(object);
				try
				{
					Monitor.Enter(obj = syncLock, ref lockTaken);
					if (!fired && DrivesLoaded)
					{
						fired = true;
						SetExpired(true);
						StopTimer();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(obj);
					}
				}
			}

			public static void StopTimer()
			{
				if (CheckTimer != null)
				{
					CheckTimer.Dispose();
				}
				CheckTimer = null;
			}

			static LicenseCheckTimer()
			{
				fired = false;
				syncLock = new object();
			}
		}

		internal partial class LicenseSession
		{
			private static Dictionary<string, LicenseSession> sessions;

			internal Timer HeartbeatTimer;

			private ulong ClientId;

			private byte[] Payload;

			private int MaxIdleSeconds;

			private string ProductName;

			private DateTime LastContact;

			private Guid LicenseId;

			private int Revision;

			private ILicensingPayloadService Channel;

			private LicenseLoader Options;

			private ChannelFactory<ILicensingPayloadService> Factory;

			internal NetTcpBinding Binding;

			internal NetworkCredential Credential;

			internal string Endpoint;

			internal string Password;

			private bool connecting;

			private static void HandleLicense(LicenseLoader c)
			{
				LicenseHeartbeat.ProcessLicense(c);
			}

			internal static void DisposeAll()
			{
				bool lockTaken = false;
				Dictionary<string, LicenseSession> obj = default(Dictionary<string, LicenseSession>);
				try
				{
					Monitor.Enter((object)(obj = sessions), ref lockTaken);
					foreach (KeyValuePair<string, LicenseSession> item in sessions)
					{
						item.Value.StopTimer();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
		}
	}
}
