namespace Devart.LicensingService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Devart.LicensingService.DevartLicensing")]
    internal interface DevartLicensing {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetProductLicenseStatus", ReplyAction="http://tempuri.org/DevartLicensing/GetProductLicenseStatusResponse")]
        LisenseStatus GetProductLicenseStatus(LicenseRequests.LicenseStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetProductLicenseStatus", ReplyAction="http://tempuri.org/DevartLicensing/GetProductLicenseStatusResponse")]
        System.Threading.Tasks.Task<LisenseStatus> GetProductLicenseStatusAsync(LicenseRequests.LicenseStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetProductLicense", ReplyAction="http://tempuri.org/DevartLicensing/GetProductLicenseResponse")]
        ProductLicenses.ProductLicense2 GetProductLicense(string activationKey, string hardwareID, string product, string edition, System.Version version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetProductLicense", ReplyAction="http://tempuri.org/DevartLicensing/GetProductLicenseResponse")]
        System.Threading.Tasks.Task<ProductLicenses.ProductLicense2> GetProductLicenseAsync(string activationKey, string hardwareID, string product, string edition, System.Version version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetProductLicenseByRequest", ReplyAction="http://tempuri.org/DevartLicensing/GetProductLicenseByRequestResponse")]
        ProductLicenses.ProductLicense2 GetProductLicenseByRequest(ActivationRequests2.ActivationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetProductLicenseByRequest", ReplyAction="http://tempuri.org/DevartLicensing/GetProductLicenseByRequestResponse")]
        System.Threading.Tasks.Task<ProductLicenses.ProductLicense2> GetProductLicenseByRequestAsync(ActivationRequests2.ActivationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/DeactivateProductLicense", ReplyAction="http://tempuri.org/DevartLicensing/DeactivateProductLicenseResponse")]
        void DeactivateProductLicense(DeactivationRequests.LicenseDeactivationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/DeactivateProductLicense", ReplyAction="http://tempuri.org/DevartLicensing/DeactivateProductLicenseResponse")]
        System.Threading.Tasks.Task DeactivateProductLicenseAsync(DeactivationRequests.LicenseDeactivationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetVersion", ReplyAction="http://tempuri.org/DevartLicensing/GetVersionResponse")]
        string GetVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DevartLicensing/GetVersion", ReplyAction="http://tempuri.org/DevartLicensing/GetVersionResponse")]
        System.Threading.Tasks.Task<string> GetVersionAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LisenseStatus", Namespace="http://schemas.datacontract.org/2004/07/Devart.DataLayer.Models")]
    internal enum LisenseStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Expired = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Valid = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExpiredInTwoWeeksOrLess = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfDate = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LockFlags", Namespace="http://schemas.datacontract.org/2004/07/Devart.DataLayer.Models")]
    [System.FlagsAttribute()]
    internal enum LockFlags : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Empty = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BIOS = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CPU = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HDD = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MAC = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mainboard = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS = 32,
    }
}
