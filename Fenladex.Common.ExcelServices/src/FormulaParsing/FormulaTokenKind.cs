namespace FormulaParsing
{
    /// <summary>
    /// The kind of a formula token found by CellReferenceParser.Tokenize.
    /// </summary>
    internal enum FormulaTokenKind
    {
        Text,
        SheetReference,
        SheetReferenceWithSpace,
        Error,
        FunctionStart,
        FunctionEnd,
        GroupStart,
        GroupEnd,
        ArrayFormulaStart,
        UnmatchedClose,
        Reference,
        Name,
        Operator,
        Boolean,
        Number,
        FormulaStart,
        Separator
    }
}
