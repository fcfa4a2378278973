/*
 * Holds per-location audit settings in small objects that are filled in by their constructors.
 * They record which audit item types are exempted from auditing or raise an alert at a location,
 * and key-item conditions whose threshold is kept as text. Copy constructors let a caller
 * duplicate an exception or key item without sharing its collection.
 */
using System.Collections.Generic;
using Fenladex.Common.AuditItems;
using System.Collections.ObjectModel;

namespace Fenladex.Common.ExcelServices
{
	public class AuditExceptionItem
	{
		/// <summary>
		/// Stores the caller's collection as given, so later changes to a list that it wraps show
		/// through this item.
		/// </summary>
		public AuditExceptionItem(ReadOnlyCollection<AuditItemType> exceptionTypes, string location, bool auditChanges)
		{
			ExceptionTypes = exceptionTypes;
			Location = location;
			AuditChanges = auditChanges;
		}

		/// <summary>
		/// Copies the types into a new list and wraps that list, so the copy shares no collection
		/// with the source. A null source item, or a null ExceptionTypes on it, throws
		/// NullReferenceException.
		/// </summary>
		public AuditExceptionItem(AuditExceptionItem exceptionItem)
		{
			List<AuditItemType> list = new List<AuditItemType>();
			foreach (AuditItemType item in exceptionItem.ExceptionTypes)
			{
				list.Add(item);
			}
			this.ExceptionTypes = new ReadOnlyCollection<AuditItemType>(list);
			this.Location = exceptionItem.Location;
			this.AuditChanges = exceptionItem.AuditChanges;
		}

		/// <summary>
		/// The internal setters let code in this assembly replace these values after construction,
		/// while outside callers can only read them.
		/// </summary>
		public ReadOnlyCollection<AuditItemType> ExceptionTypes { get; internal set; }
		public string Location { get; internal set; }	// do not want the client to set these. only by construction
		public bool AuditChanges { get; internal set; }
	}

	public class AlertConditionItem
	{
		public AlertConditionItem(ReadOnlyCollection<AuditItemType> alertTypes, string location, bool generateAlert)
		{
			this.AlertTypes = alertTypes;
			this.Location = location;
			this.GenerateAlert = generateAlert;
		}

		/// <summary>
		/// These properties are get-only, so an alert condition is fixed once it is constructed.
		/// </summary>
		public ReadOnlyCollection<AuditItemType> AlertTypes { get; }
		public string Location { get; }
		public bool GenerateAlert { get; }
	}

	public class KeyItem
	{
		public KeyItem(string location, KeyItemCondition condition, string threshold, string auxData)
		{
			this.Location = location;
			this.Condition = condition;
			this.Threshold = threshold;
			this.AuxData = auxData;
		}

		/// <summary>
		/// Strings are immutable, so copying the references is enough to give an independent copy.
		/// </summary>
		public KeyItem(KeyItem item)
		{
			this.Location = item.Location;
			this.Condition = item.Condition;
			this.Threshold = item.Threshold;
			this.AuxData = item.AuxData;
		}
		public string Location { get; private set; }// do not want the client to set these. only by construction
		public KeyItemCondition Condition { get; private set; }
		public string Threshold { get; private set; }
		public string AuxData { get; private set; }
	}
}
