namespace ProductLicenses
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough]
	[DataContract(Name = "ProductLicense", Namespace = "http://schemas.datacontract.org/2004/07/Devart.DataLayer.Models")]
	[Serializable()]
	internal class ProductLicense2 : IExtensibleDataObject, INotifyPropertyChanged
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
		private DateTime lastModifiedDate;

		[DataMember()]
		internal DateTime LastModifiedDate
		{
			get
			{
				return lastModifiedDate;
			}
			set
			{
				if ((lastModifiedDate.Equals(value) != true))
				{
					lastModifiedDate = value;
					RaisePropertyChanged("LastModifiedDate");
				}
			}
		}


		[OptionalField()]
		private byte[] licenseData;

		[DataMember()]
		internal byte[] LicenseData
		{
			get
			{
				return licenseData;
			}
			set
			{
				if ((object.ReferenceEquals(licenseData, value) != true))
				{
					licenseData = value;
					RaisePropertyChanged("LicenseData");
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
