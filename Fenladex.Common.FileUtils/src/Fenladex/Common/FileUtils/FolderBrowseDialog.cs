/*
 * Wraps the shell's SHBrowseForFolder call behind a few settable options. Show turns the options
 * into BIF flag bits and an optional network root, then runs the modal browser. On success it
 * stores the chosen item's display name in SelectedItem, after percent-decoding HTTP names and
 * rewriting some names under NetworkPlaces. The item list returned by the browser is released
 * before Show returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Fenladex.Common.FileUtils
{
    public class FolderBrowseDialog
    {
        private const int BIF_NEWDIALOGSTYLE = 0x0040;
        private const int BIF_BROWSEINCLUDEURLS = 0x0080;
        private const int BIF_EDITBOX = 0x0010;
        private const int BIF_BROWSEINCLUDEFILES = 0x4000;
        private const int BIF_RETURNONLYFSDIRS = 0x0001;
        /// <summary>
        /// Base flags are 0x0040 | 0x0010 = 0x0050, and Show always starts from this value.
        /// </summary>
        private const int BIF_USENEWUI = BIF_NEWDIALOGSTYLE | BIF_EDITBOX;
        private const int CSIDL_NETWORK = 0x0012;

        private String selectedItem;
        private bool showFilesValue = false;
        private bool showNetworkOnlyValue = false;
        /// <summary>
        /// URLs are included unless a caller turns this off, so a default Show uses flags 0x0050 |
        /// 0x0080 = 0x00D0.
        /// </summary>
        private bool includeUrlsValue = true;
        /// <summary>
        /// Null leaves the browser's own caption in place; Show copies the title only when one is
        /// set.
        /// </summary>
        private string titleValue = null;

        public String SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                selectedItem = value;
            }
        }

        public bool ShowFiles
        {
            get
            {
                return this.showFilesValue;
            }
            set
            {
                this.showFilesValue = value;
            }
        }

        public bool ShowNetworkOnly
        {
            get
            {
                return this.showNetworkOnlyValue;
            }
            set
            {
                this.showNetworkOnlyValue = value;
            }
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1709:IdentifiersShouldBeCasedCorrectly",
            MessageId = "URLs")]
        public bool IncludeURLs
        {
            get
            {
                return this.includeUrlsValue;
            }
            set
            {
                this.includeUrlsValue = value;
            }
        }

        public string Title
        {
            get
            {
                return this.titleValue;
            }
            set
            {
                this.titleValue = value;
            }
        }
  
        /// <summary>
        /// Returns true only when the user picked an item and its display name could be read;
        /// otherwise SelectedItem keeps its previous value. The handle becomes the owner window,
        /// and zero means none.
        /// </summary>
        public bool Show(int windowHandle)
        {
            bool returnResult = false;

            ShellInterop.ShellNativeMethods.BrowseInfo browse = new ShellInterop.ShellNativeMethods.BrowseInfo();

            // Set options and hWnd.
            browse.OwnerWindow = new IntPtr(windowHandle);

            // Set default flags for the dialog.
            browse.Flags = BIF_USENEWUI;

            // set the optional flags
            // include urls if it is selected
            if (this.includeUrlsValue)
            {
                browse.Flags =
                    (browse.Flags | BIF_BROWSEINCLUDEURLS);
            }

            // if only the Network can be selected
            // the dialog is changed to only show the network node
            IntPtr networkPidl = IntPtr.Zero;
            // In network-only mode the network folder's item list becomes the tree root. If that
            // lookup fails, no root is set and the full tree is shown. The pointer is passed to
            // FreeCoTaskMem at the end of Show; when no lookup happened it is still zero, which
            // FreeCoTaskMem ignores.
            if (this.showNetworkOnlyValue)
            {
                networkPidl = IntPtr.Zero;

                if (ShellInterop.ShellNativeMethods.SHGetSpecialFolderLocation(
                        IntPtr.Zero,
                        CSIDL_NETWORK,
                        out networkPidl) == 0)
                {
                    // Set the pidl in the root folder
                    browse.RootItem = networkPidl;
                }
            }
        
            // if files are to be shown
            if (this.showFilesValue)
            {
                // With URLs and files both enabled, the flags become 0x00D0 | 0x4000 = 0x40D0.
                browse.Flags =
                    (browse.Flags | BIF_BROWSEINCLUDEFILES);
            }

            // if a title was set
            if (titleValue != null)
            {
                browse.Title = titleValue;
            }

            // Blocks until the user closes the browser. A zero result means the user canceled, and
            // nothing needs to be freed.
            IntPtr pidl = ShellInterop.ShellNativeMethods.SHBrowseForFolder(ref browse);
            if (pidl != IntPtr.Zero)
            {
                string item = null;
                // Get the item selected.
                if (ShellInterop.ShellNativeMethods.TryGetDisplayName(pidl, out item))
                {
                    if (FileUtility.IsHttp(
                            item))
                    {
                        // HTTP names are percent-decoded before any further handling, so "%20"
                        // turns into a space.
                        item = Uri.UnescapeDataString(item);

                        // special handling for sites that were added through
                        // NetworkPlaces
                        string decodedItem = item;
                        // An item under NetworkPlaces is rewritten when a ".." pair follows the
                        // first backslash after that name. The text from that backslash through
                        // the first dot is removed, so "x\NetworkPlaces\site..y" becomes
                        // "x\NetworkPlaces.y".
                        int nPlace = decodedItem.LastIndexOf("NetworkPlaces", StringComparison.OrdinalIgnoreCase);
                        if (nPlace != -1)
                        {
                            int firstDot = decodedItem.IndexOf(".", nPlace, StringComparison.OrdinalIgnoreCase);
                            if (firstDot != -1)
                            {
                                // find the next instance of '\'
                                int nextBackSlash = decodedItem.IndexOf("\\", nPlace, StringComparison.OrdinalIgnoreCase);
                                if (nextBackSlash != -1)
                                {
                                    // find the next instance of '.'
                                    int nextDot = decodedItem.IndexOf(".", nextBackSlash, StringComparison.OrdinalIgnoreCase);
                                    if (nextDot != -1)
                                    {
                                        if (decodedItem[nextDot + 1] == '.')
                                        {
                                            decodedItem = item.Substring(0, nextBackSlash);
                                            decodedItem += item.Substring((nextDot + 1));
                                            item = decodedItem;
                                        }
                                    }
                                }
                            }                            
                        }
                    }

                    SelectedItem = item;

                    returnResult = true;
                }

                // Free the PIDL allocated by SHBrowseForFolder.
                ShellInterop.ShellNativeMethods.IMalloc shellMalloc = ShellInterop.ShellNativeMethods.GetMalloc();
                // The item list is freed through the shell allocator that created it, and the
                // allocator's COM reference is released afterwards.
                shellMalloc.Free(pidl);
                Marshal.ReleaseComObject(shellMalloc);
            }

            // Free the network PIDL from SHGetSpecialFolderLocation.
            Marshal.FreeCoTaskMem(networkPidl);

            return returnResult;
        }
    }
}
