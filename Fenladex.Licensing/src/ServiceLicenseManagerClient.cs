[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public partial class ServiceLicenseManagerClient : System.ServiceModel.ClientBase<IServiceLicenseManager> {
    
    public ServiceLicenseManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public int ActivateLicense(string serialNumber, ref string userName, ref System.DateTime expirationDate) {
        return base.Channel.ActivateLicense(serialNumber, ref userName, ref expirationDate);
    }
    
    public int DeactivateLicense(string serialNumber) {
        return base.Channel.DeactivateLicense(serialNumber);
    }
}
