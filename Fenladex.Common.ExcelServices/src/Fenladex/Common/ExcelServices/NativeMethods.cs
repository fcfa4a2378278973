using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenladex.Common.ExcelServices
{
    /// <summary>
    /// The user32 functions ExcelWindowDestroyer uses to find and close Excel's pop-up windows.
    /// </summary>
    internal static class NativeMethods
    {
        internal const int GWL_STYLE = -16;

        internal const int WS_VISIBLE = 0x10000000;

        internal const uint WM_CLOSE = 0x0010;

        internal static readonly IntPtr ZERO = IntPtr.Zero;

        internal delegate bool WindowsCallback(IntPtr hWnd, int lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnumThreadWindows(int threadId, WindowsCallback callback, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool UnhookWinEvent(IntPtr hWinEventHook);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsTopLevelWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, uint lParam);
    }
}
