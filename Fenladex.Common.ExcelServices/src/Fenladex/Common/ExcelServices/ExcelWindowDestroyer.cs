/*
 * Closes new top-level windows on the Excel main window's UI thread whose text contains any of a
 * configured set of substrings. The constructor loads the substrings from a locale section of a
 * Unicode data file beside the assembly, or uses three built-in titles when the file is absent. It
 * then snapshots the thread's already-visible windows so they are left alone. A BackgroundWorker
 * re-enumerates the thread's windows every 250 ms and posts WM_CLOSE to each qualifying new one.
 * Dispose stops the worker and restores the application's original Visible setting.
 */
namespace Fenladex.Common.ExcelServices
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using Microsoft.Office.Interop.Excel;
    using Fenladex.Common.ExcelServices.Properties;

    /// <summary>
    /// Destroys unwanted windows that open in the taskbar
    /// </summary>
    class ExcelWindowDestroyer : IDisposable
    {
        private Application ExcelInstance;
        private IntPtr _mainWindow;
        private BackgroundWorker _backgroundWorker;
        private bool _visibility;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
        private IntPtr _autoHook;
        private int _threadId;
        /// <summary>
        /// Handles that were visible when construction ran; EnumerateWindows skips these, so only
        /// windows appearing afterwards can be closed.
        /// </summary>
        private List<IntPtr> _existingWindows;
        /// <summary>
        /// Substrings matched case-insensitively against window text; this stays empty if the data
        /// file exists but has no matching locale section.
        /// </summary>
        List<string> _windowTitles;


        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWindowDestroyer"/> class.
        /// </summary>
        /// <param name="excelInstance">The excel instance.</param>
        public ExcelWindowDestroyer(Application excelInstance)
        {
            _mainWindow = IntPtr.Zero;
            _autoHook = IntPtr.Zero;
            _existingWindows = new List<IntPtr>();
            _windowTitles = new List<String>();
            // The data file is looked up in the directory holding this assembly, not in the
            // working directory.
            string baseDirectory = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            string setupFile = Path.Combine (baseDirectory, Resources.Strings.IgnoreListDataFile);
            if (File.Exists(setupFile))
            {
                string[] fileContent = File.ReadAllLines(setupFile, Encoding.Unicode);
                string locale = System.Globalization.CultureInfo.CurrentCulture.DisplayName;
                // Lines are ignored until a header for the current culture is found; after that,
                // every non-blank trimmed line is collected until an exit line or the end of the
                // file.
                bool inDesiredLocale = false;
                foreach (string item in fileContent)
                {
                    if (inDesiredLocale)
                    {
                        if (item.StartsWith(Resources.Strings.ExitEntryStart, StringComparison.OrdinalIgnoreCase))
                        {
                            break; //If we find the exit entry we're done, we've gotten everything in this file.
                        }
                        else if (item.Trim().Length > 0)
                        {
                            _windowTitles.Add(item.Trim());
                        }
                    }
                    else if
                        (
                            item.StartsWith(Resources.Strings.EntryStart, StringComparison.OrdinalIgnoreCase)
                            && String.Compare(item.Substring(1).Trim(), locale, StringComparison.OrdinalIgnoreCase) == 0
                        )
                    {
                        inDesiredLocale = true;
                        continue;
                    }
                }
            }
            else
            {
                // Fallback titles, used only when the data file is missing.
                this._windowTitles.Add("Increase point size and font differences found.");
                this._windowTitles.Add("Create PivotTable");
                this._windowTitles.Add("Create PivotChart");
            }
            _autoHook = NativeMethods.GetForegroundWindow();
            this.ExcelInstance = excelInstance;
            // Visible is captured here so Dispose can put it back.
            _visibility = excelInstance.Visible;
            try
            {
                // If reading Hwnd throws a COMException, the handle stays zero, and neither the
                // snapshot nor the polling worker is started.
                this._mainWindow = new IntPtr(excelInstance.Hwnd);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }

            if (_mainWindow != IntPtr.Zero)
            {
                uint processId;
                processId = 0;
                // Only the thread ID is kept; EnumThreadWindows then visits the non-child windows
                // of the thread that created the main window.
                _threadId = (int)NativeMethods.GetWindowThreadProcessId(_mainWindow, out processId);
                NativeMethods.WindowsCallback gatherCallback = new NativeMethods.WindowsCallback(GatherIgoreList);
                // The snapshot must be taken before the worker starts, otherwise windows that are
                // already open could match a title and be closed.
                NativeMethods.EnumThreadWindows(_threadId, gatherCallback, IntPtr.Zero);

                this._backgroundWorker = new BackgroundWorker();
                this._backgroundWorker.WorkerSupportsCancellation = true;
                this._backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorkerDoWork);
                // The worker loops on a thread-pool thread until CancelAsync is called from
                // Dispose.
                this._backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// finalises an instance of the <see cref="ExcelWindowDestroyer"/> class.
        /// </summary>
        ~ExcelWindowDestroyer()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Handles Dispose as part of the IDisposable
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handles Dispose as part of the IDisposable
        /// </summary>
        /// <param name="disposing">If being called outside the finaliser, will be true.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void Dispose(bool disposing)
        {
            // The catch-all below means any failure, for example a COM error after Excel has
            // exited, ends disposal silently and skips the remaining steps.
            try
            {
                if (_backgroundWorker != null)
                {
                    // CancelAsync only sets CancellationPending; the loop notices it after its
                    // current pass and sleep, so the worker may still run briefly after Dispose
                    // returns.
                    if (_backgroundWorker.IsBusy)
                    {
                        _backgroundWorker.CancelAsync();
                    }
                    _backgroundWorker.Dispose();
                }
                if (_autoHook != IntPtr.Zero)
                {
                    NativeMethods.UnhookWinEvent(_autoHook);
                }
                ExcelInstance.Visible = _visibility;
            }
            catch {}
        }


        /// <summary>
        /// When we start an infinite loop of windows check.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = sender as BackgroundWorker;
            // Each pass re-enumerates the thread's windows and then waits 250 ms, so a matching
            // window can stay open for up to about a quarter second plus enumeration time.
            while (!w.CancellationPending)
            {
                NativeMethods.EnumThreadWindows(_threadId, new NativeMethods.WindowsCallback(EnumerateWindows), IntPtr.Zero);
                Thread.Sleep(250);
             }
        }

        /// <summary>
        /// Gather list of already existing windows we should ignore.
        /// </summary>
        /// <param name="hWnd">The windows handle.</param>
        /// <param name="lParam">The LPARAM.</param>
        /// <returns>true</returns>
        private bool GatherIgoreList(System.IntPtr hWnd, System.Int32 lParam)
        {
            // A window is recorded only if its style has WS_VISIBLE set, it is enabled, it is
            // top-level and it is not the main window; returning true keeps the enumeration going
            // through every window.
            if
                (
                    hWnd != IntPtr.Zero
                    && (NativeMethods.GetWindowLong(hWnd, NativeMethods.GWL_STYLE) & NativeMethods.WS_VISIBLE) == NativeMethods.WS_VISIBLE
                    && NativeMethods.IsWindowEnabled(hWnd)
                    && NativeMethods.IsTopLevelWindow(hWnd)
                    && _mainWindow != hWnd
                )
            {
                _existingWindows.Add(hWnd);
            }
            return true;
        }

        /// <summary>
        /// Identifies the unwanted windows and closes them.
        /// </summary>
        /// <param name="hWnd">The window handle.</param>
        /// <param name="lParam">The LPARAM.</param>
        /// <returns>true</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Fenladex.Common.ExcelServices.NativeMethods.GetWindowText(System.IntPtr,System.Text.StringBuilder,System.Int32)")]
        private bool EnumerateWindows(System.IntPtr hWnd, System.Int32 lParam)
        {
            // This uses the same filter as GatherIgoreList, plus exclusion of the snapshot, so
            // only new visible, enabled, top-level windows other than the main one are inspected.
            if
                (
                    hWnd != IntPtr.Zero
                    && !_existingWindows.Contains(hWnd)
                    && (NativeMethods.GetWindowLong(hWnd, NativeMethods.GWL_STYLE) & NativeMethods.WS_VISIBLE) == NativeMethods.WS_VISIBLE
                    && NativeMethods.IsWindowEnabled(hWnd)
                    && NativeMethods.IsTopLevelWindow(hWnd)
                    && _mainWindow != hWnd
                )
            {
                StringBuilder sb = new StringBuilder(1024);
                // Text is cut to fit the 1024-character buffer before matching.
                NativeMethods.GetWindowText(hWnd, sb, sb.Capacity);
                string text = sb.ToString();
                // This is an ordinal, case-insensitive substring match: with the entry 'Create
                // PivotTable', window text 'create pivottable - sheet1' matches and the window is
                // closed.
                foreach (string disallowed in _windowTitles)
                {
                    //Have to use non-culture aware compare since this is a string internally defined pattern mach and not
                    //  taken from a culture-aware version of .Net.
                    if (text.IndexOf(disallowed, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // PostMessage queues WM_CLOSE without waiting; the break means each window
                        // gets at most one close request per pass, and a window that ignores it is
                        // asked again on the next pass.
                        NativeMethods.PostMessage(hWnd, NativeMethods.WM_CLOSE, NativeMethods.ZERO, 0U);
                        break;
                    }
                }
            }
            return true;
        }
    }
}
