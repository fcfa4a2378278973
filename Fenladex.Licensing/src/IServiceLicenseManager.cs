[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IServiceLicenseManager")]
public interface IServiceLicenseManager {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceLicenseManager/ActivateLicense", ReplyAction="http://tempuri.org/IServiceLicenseManager/ActivateLicenseResponse")]
    int ActivateLicense(string serialNumber, ref string userName, ref System.DateTime expirationDate);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceLicenseManager/DeactivateLicense", ReplyAction="http://tempuri.org/IServiceLicenseManager/DeactivateLicenseResponse")]
    int DeactivateLicense(string serialNumber);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceLicenseManager/GetLicenseExpiration", ReplyAction="http://tempuri.org/IServiceLicenseManager/GetLicenseExpirationResponse")]
    System.DateTime GetLicenseExpiration(string serialNumber);
}
