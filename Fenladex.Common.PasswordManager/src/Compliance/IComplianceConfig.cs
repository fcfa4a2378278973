#define TRACE
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Windows.Forms;

namespace Compliance
{
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://fenladex.com/compliance", ConfigurationName = "ESMConfig.IComplianceConfig")]
    internal interface IComplianceConfig
    {
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetRepositoryDocumentIdByPath", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetRepositoryDocumentIdByPathResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetRepositoryDocumentIdByPathInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        string GetRepositoryDocumentIdByPath(string path);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetComplianceWorkbookPrivileges", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetComplianceWorkbookPrivilegesResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetComplianceWorkbookPrivilegesInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        CompliancePrivilege.CompliancePrivilegeInfo GetComplianceWorkbookPrivileges(string documentId, string userName);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetComplianceWorkbookPrivilegesByPath", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetComplianceWorkbookPrivilegesByPathResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetComplianceWorkbookPrivilegesByPathInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        CompliancePrivilege.CompliancePrivilegeInfo GetComplianceWorkbookPrivilegesByPath(string path, string userName);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/IsComplianceEnabledByPath", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/IsComplianceEnabledByPathResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/IsComplianceEnabledByPathInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        bool IsComplianceEnabledByPath(string path);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/SetNtfsReason", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/SetNtfsReasonResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/SetNtfsReasonInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        void SetNtfsReason(string path, string userName, string reason);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetNtfsReasons", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetNtfsReasonsResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetNtfsReasonsInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        System.Collections.ObjectModel.ReadOnlyCollection<Ntfs.NtfsReason> GetNtfsReasons(string path);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/DeleteNtfsReasons", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/DeleteNtfsReasonsResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/DeleteNtfsReasonsInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        void DeleteNtfsReasons(string path);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/SetComplianceReportingUrl", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/SetComplianceReportingUrlResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/SetComplianceReportingUrlInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        void SetComplianceReportingUrl(string url);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetFileProtection", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetFileProtectionResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetFileProtectionInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        [ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [ServiceKnownTypeAttribute(typeof(System.InvalidOperationException))]
        [ServiceKnownTypeAttribute(typeof(SaveAs.SaveAsPath))]
        [ServiceKnownTypeAttribute(typeof(System.Exception))]
        [ServiceKnownTypeAttribute(typeof(Ntfs.NtfsReason[]))]
        [ServiceKnownTypeAttribute(typeof(CompliancePrivilege.CompliancePrivilegeInfo))]
        [ServiceKnownTypeAttribute(typeof(string[]))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.ObjectModel.ReadOnlyCollection<Ntfs.NtfsReason>))]
        [ServiceKnownTypeAttribute(typeof(Ntfs.NtfsReason))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.ObjectModel.ReadOnlyCollection<string>))]
        [ServiceKnownTypeAttribute(typeof(Documents.DocumentInfo))]
        [ServiceKnownTypeAttribute(typeof(Protection.ProtectionConfig))]
        [ServiceKnownTypeAttribute(typeof(Items.CommonItem))]
        [ServiceKnownTypeAttribute(typeof(Access.ProtectionItem))]
        [ServiceKnownTypeAttribute(typeof(Privileges.Privilege[]))]
        [ServiceKnownTypeAttribute(typeof(Privileges.Privilege))]
        [ServiceKnownTypeAttribute(typeof(Access.ProtectionItem[]))]
        [ServiceKnownTypeAttribute(typeof(Paths.PathEntry))]
        [ServiceKnownTypeAttribute(typeof(Passwords.PasswordEntry))]
        Protection.ProtectionConfig GetFileProtection(object file);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/HasPrivileges", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/HasPrivilegesResponse")]
        [ServiceKnownTypeAttribute(typeof(string[]))]
        [ServiceKnownTypeAttribute(typeof(System.Exception))]
        [ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [ServiceKnownTypeAttribute(typeof(Documents.DocumentInfo))]
        [ServiceKnownTypeAttribute(typeof(Ntfs.NtfsReason[]))]
        [ServiceKnownTypeAttribute(typeof(CompliancePrivilege.CompliancePrivilegeInfo))]
        [ServiceKnownTypeAttribute(typeof(System.InvalidOperationException))]
        [ServiceKnownTypeAttribute(typeof(Protection.ProtectionConfig))]
        [ServiceKnownTypeAttribute(typeof(Paths.PathEntry))]
        [ServiceKnownTypeAttribute(typeof(Passwords.PasswordEntry))]
        [ServiceKnownTypeAttribute(typeof(Ntfs.NtfsReason))]
        [ServiceKnownTypeAttribute(typeof(Items.CommonItem))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.ObjectModel.ReadOnlyCollection<string>))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.ObjectModel.ReadOnlyCollection<Ntfs.NtfsReason>))]
        [ServiceKnownTypeAttribute(typeof(Access.ProtectionItem[]))]
        [ServiceKnownTypeAttribute(typeof(Privileges.Privilege[]))]
        [ServiceKnownTypeAttribute(typeof(Access.ProtectionItem))]
        [ServiceKnownTypeAttribute(typeof(Privileges.Privilege))]
        [ServiceKnownTypeAttribute(typeof(SaveAs.SaveAsPath))]
        bool HasPrivileges(object file, Privileges.Privilege[] privileges);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetSaveAsPath", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetSaveAsPathResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetSaveAsPathInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        SaveAs.SaveAsPath GetSaveAsPath(string path);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/SetSaveAsPath", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/SetSaveAsPathResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/SetSaveAsPathInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        void SetSaveAsPath(string originalPath, string newPath, string userName, string comment, System.DateTime savedOn);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/RemoveSaveAsPath", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/RemoveSaveAsPathResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/RemoveSaveAsPathInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        void RemoveSaveAsPath(string path);
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetEncryptedGlobalPasswordList", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetEncryptedGlobalPasswordListResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetEncryptedGlobalPasswordListInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        System.Collections.ObjectModel.ReadOnlyCollection<string> GetEncryptedGlobalPasswordList();
        [OperationContractAttribute(Action = "http://fenladex.com/compliance/IComplianceConfig/GetEncryptedFilePasswordList", ReplyAction = "http://fenladex.com/compliance/IComplianceConfig/GetEncryptedFilePasswordListResponse")]
        [FaultContractAttribute(typeof(System.InvalidOperationException), Action = "http://fenladex.com/compliance/IComplianceConfig/GetEncryptedFilePasswordListInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
        System.Collections.ObjectModel.ReadOnlyCollection<string> GetEncryptedFilePasswordList(string path);
    }
}
