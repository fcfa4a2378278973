namespace Fenladex.Common.ExcelServices.Properties {
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Resources
{    private static System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance","CA1811:AvoidUncalledPrivateCode")]
    internal Resources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fenladex.Common.ExcelServices.Properties.Resources", typeof(Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return resourceCulture;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            resourceCulture = value;
        }
    }

    internal static string ConnectionTypeDatabase
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48194), resourceCulture);
        }
    }

    internal static string ConnectionTypeDatabaseCube
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48242), resourceCulture);
        }
    }

    internal static string ConnectionTypeDatabaseQuery
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48298), resourceCulture);
        }
    }

    internal static string ConnectionTypeDatabaseTable
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48356), resourceCulture);
        }
    }

    internal static string ConnectionTypeText
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48414), resourceCulture);
        }
    }

    internal static string ConnectionTypeWeb
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48454), resourceCulture);
        }
    }

    internal static string ConnectionTypeXml
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48492), resourceCulture);
        }
    }

    internal static string InvalidAuditException
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48530), resourceCulture);
        }
    }

    internal static string InvalidAuditExceptionType
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48576), resourceCulture);
        }
    }

    internal static string InvalidExcelFileFormat
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48630), resourceCulture);
        }
    }

    internal static string InvalidExcelVersionMessage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48678), resourceCulture);
        }
    }

    internal static string ModifiedWorkbookVersionNotSpecified
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48734), resourceCulture);
        }
    }

    internal static string OrignalWorkbookVersionNotSpecified
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48808), resourceCulture);
        }
    }

    internal static string ParameterTypeCellAddress
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48880), resourceCulture);
        }
    }

    internal static string ParameterTypeConstantValue
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48932), resourceCulture);
        }
    }

    internal static string ParameterTypeUserPrompt
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(48988), resourceCulture);
        }
    }

    internal static string UnableToCreateCircRefDatabase
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49038), resourceCulture);
        }
    }

    internal static string UnableToCreateRootTempFolder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49100), resourceCulture);
        }
    }

    internal static string UnableToCreateWorkbookError
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49160), resourceCulture);
        }
    }

    internal static string UnableToExportXmlImage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49218), resourceCulture);
        }
    }

    internal static string UnableToOpenWorkbookError
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49266), resourceCulture);
        }
    }

    internal static string UnableToOpenWorkbookPasswordError
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49320), resourceCulture);
        }
    }

    internal static string UnableToReadXmlImage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49390), resourceCulture);
        }
    }

    internal static string UnableToSetSheetDataError
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49434), resourceCulture);
        }
    }

    internal static string Web401Error
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString(ResourceStrings.StringTable.GetString(49488), resourceCulture);
        }
    }
    internal static string CALCULATEDVALUEADDED
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("CALCULATEDVALUEADDED", resourceCulture);
        }
    }

    internal static string DATATYPEDELETED
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("DATATYPEDELETED", resourceCulture);
        }
    }

    internal static string ENTEREDVALUEADDED
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("ENTEREDVALUEADDED", resourceCulture);
        }
    }

    internal static string ENTEREDVALUEREMOVED
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("ENTEREDVALUEREMOVED", resourceCulture);
        }
    }

    internal static string STRING_CALCULATEDVALUEREMOVED
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("STRING_CALCULATEDVALUEREMOVED", resourceCulture);
        }
    }

    internal static string STRING_DELETED
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("STRING_DELETED", resourceCulture);
        }
    }

    internal static string WorkbookObject
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ResourceManager.GetString("WorkbookObject", resourceCulture);
        }
    }

    /// <summary>
    /// Names used by ExcelWindowDestroyer for its list of Excel windows to close.
    /// </summary>
    internal static class Strings
    {
        internal const string IgnoreListDataFile = "ExcelWindowIgnoreList.txt";

        internal const string EntryStart = "#";

        internal const string ExitEntryStart = "#";
    }
}
}
