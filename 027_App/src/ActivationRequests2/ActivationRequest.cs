namespace ActivationRequests2
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using Devart.LicensingService;

	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough]
	[DataContract(Name = "ActivationRequest", Namespace = "http://schemas.datacontract.org/2004/07/Devart.DataLayer.Models")]
	[Serializable()]
	internal class ActivationRequest : IExtensibleDataObject, INotifyPropertyChanged
	{

		[NonSerialized()]
		private ExtensionDataObject extensionData;

		[Browsable(false)]
		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get
			{
				return extensionData;
			}
			set
			{
				extensionData = value;
			}
		}


		[OptionalField()]
		private string activationKey;

		[DataMember()]
		internal string ActivationKey
		{
			get
			{
				return activationKey;
			}
			set
			{
				if ((object.ReferenceEquals(activationKey, value) != true))
				{
					activationKey = value;
					RaisePropertyChanged("ActivationKey");
				}
			}
		}


		[OptionalField()]
		private string edition;

		[DataMember()]
		internal string Edition
		{
			get
			{
				return edition;
			}
			set
			{
				if ((object.ReferenceEquals(edition, value) != true))
				{
					edition = value;
					RaisePropertyChanged("Edition");
				}
			}
		}


		[OptionalField()]
		private string hardwareId;

		[DataMember()]
		internal string HardwareId
		{
			get
			{
				return hardwareId;
			}
			set
			{
				if ((object.ReferenceEquals(hardwareId, value) != true))
				{
					hardwareId = value;
					RaisePropertyChanged("HardwareId");
				}
			}
		}


		[OptionalField()]
		private LockFlags intelliLockFlags;

		[DataMember()]
		internal LockFlags IntelliLockFlags
		{
			get
			{
				return intelliLockFlags;
			}
			set
			{
				if ((intelliLockFlags.Equals(value) != true))
				{
					intelliLockFlags = value;
					RaisePropertyChanged("IntelliLockFlags");
				}
			}
		}


		[OptionalField()]
		private string machineName;

		[DataMember()]
		internal string MachineName
		{
			get
			{
				return machineName;
			}
			set
			{
				if ((object.ReferenceEquals(machineName, value) != true))
				{
					machineName = value;
					RaisePropertyChanged("MachineName");
				}
			}
		}


		[OptionalField()]
		private string product;

		[DataMember()]
		internal string Product
		{
			get
			{
				return product;
			}
			set
			{
				if ((object.ReferenceEquals(product, value) != true))
				{
					product = value;
					RaisePropertyChanged("Product");
				}
			}
		}


		[OptionalField()]
		private bool useMacHid;

		[DataMember()]
		internal bool UseMacHID
		{
			get
			{
				return useMacHid;
			}
			set
			{
				if ((useMacHid.Equals(value) != true))
				{
					useMacHid = value;
					RaisePropertyChanged("UseMacHID");
				}
			}
		}


		[OptionalField()]
		private Version version;

		[DataMember()]
		internal Version Version
		{
			get
			{
				return version;
			}
			set
			{
				if ((object.ReferenceEquals(version, value) != true))
				{
					version = value;
					RaisePropertyChanged("Version");
				}
			}
		}


		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler is object)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
