// The data types of the Compliance service that IComplianceConfig names; no member of them is used here.
namespace Compliance.CompliancePrivilege
{
    internal class CompliancePrivilegeInfo { }
}

namespace Compliance.Ntfs
{
    internal class NtfsReason { }
}

namespace Compliance.SaveAs
{
    internal class SaveAsPath { }
}

namespace Compliance.Documents
{
    internal class DocumentInfo { }
}

namespace Compliance.Protection
{
    internal class ProtectionConfig { }
}

namespace Compliance.Items
{
    internal class CommonItem { }
}

namespace Compliance.Access
{
    internal class ProtectionItem { }
}

namespace Compliance.Privileges
{
    internal class Privilege { }
}

namespace Compliance.Paths
{
    internal class PathEntry { }
}

namespace Compliance.Passwords
{
    internal class PasswordEntry { }
}
