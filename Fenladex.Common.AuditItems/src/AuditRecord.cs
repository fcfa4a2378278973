//---------------------------------------------------------------
// AuditRecord.cs
//
// One reported difference between two versions of a file: its
// audit item type, where it is (sheet name and item, e.g. the
// cell in A1 form; the row and column given are not kept), the
// old and new values and a user-readable description.
//---------------------------------------------------------------

namespace Fenladex.Common.AuditItems {

	public class AuditRecord {
		public AuditRecord(AuditItemType itemType, string name, int row, int column, string item, string oldValue, string newValue, string description) {
			ItemType = itemType;
			Name = name;
			Item = item;
			OldValue = oldValue;
			NewValue = newValue;
			Description = description;
		}

		public AuditItemType ItemType { get; private set; }

		public string Name { get; private set; }

		public string Item { get; private set; }

		public string OldValue { get; private set; }

		public string NewValue { get; private set; }

		public string Description { get; private set; }
	}
}
