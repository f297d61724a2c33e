namespace DeactivationRequests
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough]
	[DataContract(Name = "LicenseDeactivationRequest", Namespace = "http://schemas.datacontract.org/2004/07/Devart.DataLayer.Models")]
	[Serializable()]
	internal class LicenseDeactivationRequest : IExtensibleDataObject, INotifyPropertyChanged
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
		private string licenseNumber;

		[DataMember()]
		internal string LicenseNumber
		{
			get
			{
				return licenseNumber;
			}
			set
			{
				if ((object.ReferenceEquals(licenseNumber, value) != true))
				{
					licenseNumber = value;
					RaisePropertyChanged("LicenseNumber");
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
