//---------------------------------------------------------------
// Audit.cs
//
// Provides a set of static methods that return
// string values for user-readable labels associated with audit
// item values--both the general item types and the condition
// values used for key items.
//---------------------------------------------------------------

namespace Fenladex.Common.AuditItems {
	using Fenladex.Common.AuditItems.Properties;
	using System.Globalization;

	public sealed class Audit {
		static Audit() { }

		/// <summary>
		/// The private constructor stops instances of this static-only class.
		/// </summary>
		private Audit() { }

		/// <summary>
		/// Return a string with user-readable labels for a given Audit Item type.
		/// </summary>
		public static string Text(AuditItemType itemType) {
			// The enum member name is the resource key, so renaming a member without its resource
			// entry makes this return null. An undefined value looks up its number instead.
			return Resources.ResourceManager.GetString(itemType.ToString(), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Return a string with user-readable labels for a given Audit Item Key Item Condition type.
		/// </summary>
		public static string Text(KeyItemCondition condition) {
			// KeyItemCondition names follow the same resource-key rule.
			return Resources.ResourceManager.GetString(condition.ToString(), CultureInfo.CurrentCulture);
		}
	}
}
