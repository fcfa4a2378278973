/*
 * Declares a COM-visible, IUnknown-based interface whose one method takes a string of XML
 * parameters and returns a string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Fenladex.Common.FileUtils;

/// <summary>
/// COM clients bind to this fixed GUID, so changing it breaks existing callers.
/// </summary>
[Guid("2D6F3DAC-5CB2-459e-A0F3-DA5FE84A3B55")]
[ComVisible(true)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Util")]
public interface IFileUtilControl
{
    string InvokeFTMethod(string xmlParameters);
}
