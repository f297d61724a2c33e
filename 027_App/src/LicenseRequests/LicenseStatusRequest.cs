namespace LicenseRequests
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough]
	[DataContract(Name = "LicenseStatusRequest", Namespace = "http://schemas.datacontract.org/2004/07/Devart.DataLayer.Models")]
	[Serializable()]
	internal class LicenseStatusRequest : IExtensibleDataObject, INotifyPropertyChanged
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
