using System;

namespace ShellInterop
{
    internal static partial class ShellNativeMethods
    {
        /// <summary>
        /// OFNHOOKPROC: the Explorer-style hook of GetOpenFileName (handles as int; LPARAM, a pointer, as IntPtr).
        /// </summary>
        internal delegate int FileDialogHook(int hwnd, int msg, int wParam, IntPtr lParam);

        /// <summary>
        /// BFFCALLBACK: the callback of SHBrowseForFolder.
        /// </summary>
        internal delegate int BrowseCallbackProc(IntPtr hwnd, uint msg, IntPtr lParam, IntPtr data);
    }
}
