/*
 * Enumerates license states with fixed integer values, zero being the valid state.
 */
namespace Fenladex.Licensing {
    public enum LicenseStatus {
        
        LicenseValid = 0,
        
        LicenseExpired = 1,
        
        LicenseNotFound = 2,
        
        LicenseComputerMismatch = 3,
        
        LicenseTrial = 4,
    }
}
