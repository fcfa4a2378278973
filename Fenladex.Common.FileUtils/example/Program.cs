// Example: plays a host that is not .NET and calls the COM entry point: a WriteFile request for the path or URL
// and text given, then prints what comes back, or the message of a request the control refuses.
using System;
using System.Security;
using Fenladex.Common.FileUtils;

internal static class Program
{
    private static void Main(string[] args)
    {
        IFileUtilControl control = new FileUtilControl();
        try
        {
            Console.WriteLine("returned: \"" + control.InvokeFTMethod(
                "<RequestParameters><RequestType>WriteFile</RequestType><FilePath>" + SecurityElement.Escape(args.Length > 0 ? args[0] : "")
                + "</FilePath><FileText>" + SecurityElement.Escape(args.Length > 1 ? args[1] : "") + "</FileText></RequestParameters>") + "\"");
        }
        catch (NotSupportedException ex)
        {
            Console.WriteLine(ex.Message);
        }
    }
}
