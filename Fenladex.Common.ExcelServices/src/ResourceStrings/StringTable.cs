using System;
using System.Globalization;

namespace ResourceStrings
{
    /// <summary>
    /// The table of constant strings of the Excel services, looked up by offset: each string takes
    /// 4 + 2 x its length bytes, so the offsets give the lengths.
    /// </summary>
    public static class StringTable
    {
        public static string GetString(int index)
        {
            switch (index)
            {
                case 5376:
                    return " ";
                case 5382:
                    return "#NULL!";
                case 5398:
                    return "#DIV/0!";
                case 5416:
                    return "#VALUE!";
                case 5434:
                    return "#REF!";
                case 5448:
                    return "#NAME?";
                case 5464:
                    return "#NUM!";
                case 5478:
                    return "#N/A";
                case 5490:
                    return "(";
                case 5496:
                    return "{";
                case 5502:
                    return "{=";
                case 5510:
                    return " ";
                case 5516:
                    return "=";
                case 5522:
                    return "=";
                case 5528:
                    return ",";
                case 5534:
                    return ",";
                case 5540:
                    return ";";
                case 5546:
                    return "<>";
                case 5554:
                    return "<=";
                case 5562:
                    return ">=";
                case 5570:
                    return "http://";
                case 5588:
                    return "file://";
                case 5606:
                    return "https://";
                case 5626:
                    return "file:///";
                case 5646:
                    return "\\\\";
                case 5654:
                    return ":";
                case 5660:
                    return ":";
                case 5666:
                    return ":";
                case 5672:
                    return "\\";
                case 5678:
                    return "/";
                case 5684:
                    return "\\";
                case 5690:
                    return "\\";
                case 5696:
                    return "\\";
                case 5702:
                    return "\\";
                case 5708:
                    return "\\";
                case 5714:
                    return "\\";
                case 5720:
                    return "/";
                case 5726:
                    return "\\";
                case 5732:
                    return "\\";
                case 5738:
                    return "/";
                case 5744:
                    return "/";
                case 5750:
                    return "\\";
                case 21204:
                    return "(Workbook)";
                case 21228:
                    return "Old Workbook";
                case 21256:
                    return "New Workbook";
                case 21284:
                    return "Old Workbook";
                case 21312:
                    return "New Workbook";
                case 21340:
                    return "(Workbook)";
                case 31568:
                    return "other";
                case 33282:
                    return "inputBuffer";
                case 33308:
                    return "inputOffset";
                case 33334:
                    return "Must be >= 0";
                case 33362:
                    return "inputCount";
                case 33386:
                    return "Must be >= 0";
                case 33414:
                    return "inputCount";
                case 33438:
                    return "Larger than the input buffer size";
                case 33508:
                    return "inputOffset";
                case 33534:
                    return "Offset + count exceeds size";
                case 33592:
                    return "outputBuffer";
                case 33620:
                    return "Insufficient size";
                case 33658:
                    return "inputBuffer";
                case 33684:
                    return "inputOffset";
                case 33710:
                    return "Must be >= 0";
                case 33738:
                    return "inputCount";
                case 33762:
                    return "Must be >= 0";
                case 33790:
                    return "inputCount";
                case 33814:
                    return "Larger than the input buffer size";
                case 33884:
                    return "inputOffset";
                case 33910:
                    return "Offset + count exceeds size";
                case 48194:
                    return "ConnectionTypeDatabase";
                case 48242:
                    return "ConnectionTypeDatabaseCube";
                case 48298:
                    return "ConnectionTypeDatabaseQuery";
                case 48356:
                    return "ConnectionTypeDatabaseTable";
                case 48414:
                    return "ConnectionTypeText";
                case 48454:
                    return "ConnectionTypeWeb";
                case 48492:
                    return "ConnectionTypeXml";
                case 48530:
                    return "InvalidAuditException";
                case 48576:
                    return "InvalidAuditExceptionType";
                case 48630:
                    return "InvalidExcelFileFormat";
                case 48678:
                    return "InvalidExcelVersionMessage";
                case 48734:
                    return "ModifiedWorkbookVersionNotSpecified";
                case 48808:
                    return "OrignalWorkbookVersionNotSpecified";
                case 48880:
                    return "ParameterTypeCellAddress";
                case 48932:
                    return "ParameterTypeConstantValue";
                case 48988:
                    return "ParameterTypeUserPrompt";
                case 49038:
                    return "UnableToCreateCircRefDatabase";
                case 49100:
                    return "UnableToCreateRootTempFolder";
                case 49160:
                    return "UnableToCreateWorkbookError";
                case 49218:
                    return "UnableToExportXmlImage";
                case 49266:
                    return "UnableToOpenWorkbookError";
                case 49320:
                    return "UnableToOpenWorkbookPasswordError";
                case 49390:
                    return "UnableToReadXmlImage";
                case 49434:
                    return "UnableToSetSheetDataError";
                case 49488:
                    return "Web401Error";
                case 51526:
                    return " : Cell deleted";
                case 51560:
                    return "None";
                case 51572:
                    return " : Cell deleted";
                case 51606:
                    return "None";
                case 51618:
                    return "%";
                case 51624:
                    return "%";
                case 51714:
                    return "Property";
                case 51734:
                    return "Get";
                case 51744:
                    return "=";
                default:
                    throw new ArgumentOutOfRangeException("index", index.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
