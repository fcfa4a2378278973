using System;

namespace ShellInterop
{
    internal static partial class ShellNativeMethods
    {
        /// <summary>
        /// OFNHOOKPROC: the Explorer-style hook of GetOpenFileName (32-bit: handles and LPARAM as int).
        /// </summary>
        internal delegate int FileDialogHook(int hwnd, int msg, int wParam, int lParam);

        /// <summary>
        /// BFFCALLBACK: the callback of SHBrowseForFolder.
        /// </summary>
        internal delegate int BrowseCallbackProc(IntPtr hwnd, uint msg, IntPtr lParam, IntPtr data);
    }
}
