/*
 * Defines record types, each deriving from ChangeRecord, that each describe one change. A change
 * can be declarations added or changed in a named code module on a sheet, or a procedure added,
 * changed or deleted there. It can also be a data connection added, deleted or changed, or a rule
 * violation. Each constructor fills every value, and each value is exposed only through read-only
 * properties. Every constructor except the rule-violation one is internal, so outside code can
 * read these records but not build them.
 */
using Fenladex.Common.AuditItems;

namespace Fenladex.Common.ExcelServices
{
	#region ChangeRecord derived classes
	/// <summary>
	/// ModuleName reads a backing field, while SheetName and Declarations are get-only auto
	/// properties. Either way, every value is fixed after construction.
	/// </summary>
	public class ChangeCodeModuleDeclarationAdded : ChangeRecord
	{
		string moduleName;
		internal ChangeCodeModuleDeclarationAdded(string moduleName, string sheetName, string declarations) : base()
		{
			this.moduleName = moduleName;
			this.SheetName = sheetName;
			this.Declarations = declarations;
		}
		public string ModuleName { get { return moduleName; } }
		public string SheetName { get; }
		public string Declarations { get; }
	}

	public class ChangeCodeModuleDeclarationChanged : ChangeRecord
	{
		string moduleName;
		string oldDeclarations, newDeclarations;
		/// <summary>
		/// Keeps both the old and the new declaration text, so a consumer can compare them.
		/// </summary>
		internal ChangeCodeModuleDeclarationChanged(string moduleName, string sheetName, string oldDeclarations, string newDeclarations) : base()
		{
			this.moduleName = moduleName;
			this.SheetName = sheetName;
			this.oldDeclarations = oldDeclarations;
			this.newDeclarations = newDeclarations;
		}
		public string ModuleName { get { return moduleName; } }
		public string SheetName { get; }
		public string OldDeclarations { get { return oldDeclarations; } }
		public string NewDeclarations { get { return newDeclarations; } }
	}

	/// <summary>
	/// Has the same shape as the procedure-added record. Here ProcedureText is the text that was
	/// removed.
	/// </summary>
	public class ChangeCodeModuleProcedureDeleted : ChangeRecord
	{
		string moduleName;
		string procedureName;
		string procedureText;
		internal ChangeCodeModuleProcedureDeleted(string moduleName, string sheetName, string procedureName, string procedureText) : base()
		{
			this.moduleName = moduleName;
			this.SheetName = sheetName;
			this.procedureName = procedureName;
			this.procedureText = procedureText;
		}
		public string ModuleName { get { return moduleName; } }
		public string SheetName { get; }
		public string ProcedureName { get { return procedureName; } }
		public string ProcedureText { get { return procedureText; } }
	}

	public class ChangeCodeModuleProcedureAdded : ChangeRecord
	{
		string moduleName;
		string procedureName;
		string procedureText;
		internal ChangeCodeModuleProcedureAdded(string moduleName, string sheetName, string procedureName, string procedureText) : base()
		{
			this.moduleName = moduleName;
			this.SheetName = sheetName;
			this.procedureName = procedureName;
			this.procedureText = procedureText;
		}
		public string ModuleName { get { return moduleName; } }
		public string SheetName { get; }
		public string ProcedureName { get { return procedureName; } }
		public string ProcedureText { get { return procedureText; } }
	}

	/// <summary>
	/// Holds the old and new text for a procedure that kept the same name.
	/// </summary>
	public class ChangeCodeModuleProcedureChanged : ChangeRecord
	{
		string moduleName;
		string procedureName;
		string oldProcedureText, newProcedureText;
		internal ChangeCodeModuleProcedureChanged(string moduleName, string sheetName, string procedureName, string oldProcedureText, string newProcedureText) : base()
		{
			this.moduleName = moduleName;
			this.SheetName = sheetName;
			this.procedureName = procedureName;
			this.oldProcedureText = oldProcedureText;
			this.newProcedureText = newProcedureText;
		}
		public string ModuleName { get { return moduleName; } }
		public string SheetName { get; }
		public string ProcedureName { get { return procedureName; } }
		public string OldProcedureText { get { return oldProcedureText; } }
		public string NewProcedureText { get { return newProcedureText; } }
	}

	public class ChangeDataConnectionDeleted : ChangeRecord
	{
		DataConnection dataConnection;
		internal ChangeDataConnectionDeleted(DataConnection dataConnection) : base()
		{
			this.dataConnection = dataConnection;
		}
		public DataConnection DataConnection { get { return dataConnection; } }
	}

	/// <summary>
	/// Deriving from the deleted record reuses its field and its DataConnection property. It also
	/// means an added record passes an is ChangeDataConnectionDeleted check, so code that tells the
	/// two apart must test for ChangeDataConnectionAdded first.
	/// </summary>
	public class ChangeDataConnectionAdded : ChangeDataConnectionDeleted
	{
		internal ChangeDataConnectionAdded(DataConnection dataConnection) : base(dataConnection)
		{
		}
	}

	/// <summary>
	/// Stores both connections as given. Nothing here checks that they differ or that either is
	/// non-null.
	/// </summary>
	public class ChangeDataConnectionChanged : ChangeRecord
	{
		DataConnection oldDataConnection, newDataConnection;
		internal ChangeDataConnectionChanged(DataConnection oldDataConnection, DataConnection newDataConnection) : base()
		{
			this.oldDataConnection = oldDataConnection;
			this.newDataConnection = newDataConnection;
		}
		public DataConnection OldDataConnection { get { return oldDataConnection; } }
		public DataConnection NewDataConnection { get { return newDataConnection; } }
	}

	public class ChangeRuleViolation : ChangeRecord
	{
		string ruleText;
		/// <summary>
		/// This is the only public constructor among these records, so code outside this assembly
		/// can create rule violations directly.
		/// </summary>
		public ChangeRuleViolation(string ruleText) : base()
		{
			this.ruleText = ruleText;
		}
		public string RuleText { get { return ruleText; } }
	}
	#endregion
}
