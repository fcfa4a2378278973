/*
 * Shows the Win32 open-file common dialog through GetOpenFileName with an Explorer-style hook,
 * then turns the chosen names into full paths. Callers set the public properties, call Show, then
 * read Files. While the dialog runs, Hook refreshes folderPath on every folder change and on OK.
 * It resolves the folder from the dialog's folder PIDL via GetParentFolderAndPidl and
 * ToUnicodeFilePath. After the dialog closes, Show joins that folder with the returned name or
 * names, unescapes http paths, strips a query-like suffix from them, and stores the results in
 * fileNames.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Fenladex.Common.FileUtils {
	public class FileOpenDialog {

		private const int OFN_ENABLEHOOK = 0x20;
		private const int OFN_EXPLORER = 0x80000;
		private const int OFN_FILEMUSTEXIST = 0x1000;
		private const int OFN_HIDEREADONLY = 0x4;
		private const int OFN_CREATEPROMPT = 0x2000;
		private const int OFN_NOTESTFILECREATE = 0x10000;
		private const int OFN_OVERWRITEPROMPT = 0x2;
		private const int OFN_ENABLEINCLUDENOTIFY = 0x400000;
		private const int OFN_ENABLESIZING = 0x800000;
		private const int OFN_PATHMUSTEXIST = 0x800;
		private const int OFN_ALLOWMULTISELECT = 0x200;
		private const int CDN_FILEOK = -606;
		private const int CDN_FOLDERCHANGE = -603;
		private const int WM_NOTIFY = 0x4E;
		private const int WM_USER = 0x400;
		private const int CDM_GETSPEC = 1124;
		private const int CDM_GETFOLDERIDLIST = 1127;
		private const int FNERR_BUFFERTOOSMALL = 0x3003;
		/// <summary>
		/// Both native buffers hold MAX_FILE characters plus the terminator added by
		/// StringToHGlobalUni, while the struct announces a capacity of 65534.
		/// </summary>
		private const int MAX_FILE = 65535;

		/// <summary>
		/// Written by Hook while the dialog is open and read by Show afterwards; it keeps its value
		/// between Show calls and gains a trailing separator in Show.
		/// </summary>
		private string folderPath;
		/// <summary>
		/// Cleared and refilled only after a successful Show; a cancelled dialog leaves it
		/// untouched, so Files then still returns the previous result.
		/// </summary>
		private StringCollection fileNames;
		private bool allowMultiSelect;
		private string dialogTitle;
		private bool hideReadOnly;
		private string filter;
		private int filterIndex;

		public FileOpenDialog() {
			folderPath = string.Empty;
			dialogTitle = string.Empty;
			filter = string.Empty;
			fileNames = new StringCollection();
			// -1 means "not set": Show copies the index into the struct only when it is above -1.
			filterIndex = -1;
		}
		
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Multi")]
		public bool AllowMultiSelect {
			get { return allowMultiSelect; }
			set { allowMultiSelect = value; }
		}

		public string DialogTitle {
			get { return dialogTitle; }
			set { dialogTitle = value; }
		}

		public bool HideReadOnly {
			get { return hideReadOnly; }
			set { hideReadOnly = value; }
		}

		public string Filter {
			get { return filter; }
			set { filter = value; }
		}

		public int FilterIndex {
			get { return filterIndex; }
			set { filterIndex = value; }
		}

		/// <summary>
		/// Returns a copy of the stored names, or null (not an empty array) when none are stored.
		/// </summary>
		public string[] Files() {
			string[] retValue = null;
			if (fileNames.Count > 0) {
				retValue = new string[fileNames.Count];
				fileNames.CopyTo(retValue, 0);
			}
			return retValue;
		}

		public bool Show(IntPtr ownerWindowHandle) {

			ShellInterop.ShellNativeMethods.OpenFileName ofn = new ShellInterop.ShellNativeMethods.OpenFileName(0);
			ofn.StructSize = Marshal.SizeOf(ofn);
			// Setting Length pads the builder with '\0' characters, so StringToHGlobalUni yields a
			// zero-filled MAX_FILE-character native buffer for the dialog to write into.
			StringBuilder sb = new StringBuilder(MAX_FILE);
			sb.Length = MAX_FILE;
			ofn.FileBuffer = Marshal.StringToHGlobalUni(sb.ToString());
			ofn.MaxFile = 65534;
			StringBuilder titleBuffer = new StringBuilder(MAX_FILE);
			titleBuffer.Length = MAX_FILE;
			ofn.FileTitleBuffer = Marshal.StringToHGlobalUni(titleBuffer.ToString());
			ofn.MaxFileTitle = 65534;
			ofn.OwnerWindow = ownerWindowHandle;
			if (dialogTitle.Length > 0) {
				ofn.Title = dialogTitle;
			}
			ofn.Hook = new ShellInterop.ShellNativeMethods.FileDialogHook(Hook);
			ofn.Flags = OFN_ENABLESIZING | OFN_EXPLORER | OFN_ENABLEHOOK;
			if (allowMultiSelect) {
				ofn.Flags = ofn.Flags | OFN_ALLOWMULTISELECT;
			}
			if (hideReadOnly) {
				ofn.Flags = ofn.Flags | OFN_HIDEREADONLY;
			}
			if (filter.Length > 0) {
				ofn.Filter = filter;
			}
			if (filterIndex > -1) {
				ofn.FilterIndex = filterIndex;
			}
			bool retValue = false;
			int result = ShellInterop.ShellNativeMethods.GetOpenFileName(ref ofn);
			// A nonzero result means the user pressed OK; a buffer-too-small extended error is
			// also treated as success and parsed the same way.
			if (result != 0 ||
					ShellInterop.ShellNativeMethods.CommDlgExtendedError() == FNERR_BUFFERTOOSMALL) {
				fileNames.Clear();
				// Http folders are joined with '/', all others with '\', and the separator is
				// added only if folderPath does not already end with it.
				bool httpFile = FileUtility.IsHttp(folderPath);
				string slash = FileUtility.BackSlash;
				if (httpFile) {
					slash = FileUtility.ForwardSlash;
				}
				if (!folderPath.EndsWith(slash, StringComparison.OrdinalIgnoreCase)) {
					folderPath += slash;
				}
				if (allowMultiSelect) {
					// Reads the whole buffer, nulls included; in Explorer multi-select mode the
					// dialog writes the folder and then each file name, each ended by '\0'. Empty
					// pieces from the padding are skipped, and each piece is cut to the text after
					// its last backslash. For example, folder 'C:\Docs\' with pieces 'C:\Docs',
					// 'a.txt' and 'b.txt' gives 'C:\Docs\Docs', 'C:\Docs\a.txt' and
					// 'C:\Docs\b.txt'.
					string fileBuffer = Marshal.PtrToStringUni(ofn.FileBuffer, MAX_FILE);
					string[] values = fileBuffer.Split(new Char[] { '\0' });
					foreach (string s in values) {
						if (s.Length > 0) {
							int lastIndex = s.LastIndexOf('\\');
							string fileTitle;
							if (lastIndex != -1) {
								fileTitle = s.Substring(lastIndex + 1);
							}
							else {
								fileTitle = s;
							}
							if (fileTitle.Length > 0) {
								string name = folderPath + fileTitle;
								if (httpFile) {
									name = Uri.UnescapeDataString(name);
								}
								fileNames.Add(name);
							}
						}
					}
				}
				else {
					// The title buffer holds the chosen name without its folder.
					string value = folderPath + Marshal.PtrToStringUni(ofn.FileTitleBuffer);
					if (httpFile) {
						value = Uri.UnescapeDataString(value);
					}
					fileNames.Add(value);
				}
				// Http names are trimmed by CleanHttpFileList and skip the existence check below.
				if (httpFile) {
					this.CleanHttpFileList();
				}
				else {
					// With more than one name, the first came from the folder piece of a
					// multi-select buffer ('C:\Docs\Docs' above). It is dropped unless it names an
					// existing file, and also dropped when the check throws IOException.
					if (fileNames.Count > 1) {
						try {
							if (!File.Exists(fileNames[0])) {
								fileNames.RemoveAt(0);
							}
						}
						catch (IOException) {
							fileNames.RemoveAt(0);
						}
					}
				}
				retValue = true;
			}
			ofn.Dispose();
			return retValue;
		}

		/// <summary>
		/// Runs during GetOpenFileName. For WM_NOTIFY, lParam points to a notification header; on a
		/// folder change or OK the folder is re-read from header.Handle, so folderPath holds the
		/// folder in view when the dialog closes. It always returns 0, leaving the dialog's own
		/// processing unchanged.
		/// </summary>
		private int Hook(int hwnd, int uiMsg, int wParam, IntPtr lParam) {
			ShellInterop.ShellNativeMethods.NotifyHeader header;
			int retValue = 0;

			switch (uiMsg) {
				//Notification
				case WM_NOTIFY:
					header = (ShellInterop.ShellNativeMethods.NotifyHeader) Marshal.PtrToStructure(lParam,
							typeof(ShellInterop.ShellNativeMethods.NotifyHeader));
					if (header.NotifyCode == CDN_FOLDERCHANGE ||
							header.NotifyCode == CDN_FILEOK) {
						folderPath = ToUnicodeFilePath(header.Handle);
					}
					break;
			}

			return retValue;
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", 
			MessageId="ShellInterop.ShellNativeMethods.StrRetToBSTR(ShellInterop.ShellNativeMethods+StrRet@,System.IntPtr,System.String@)")]
		private static String ToUnicodeFilePath(IntPtr hwnd) {
			string retValue = string.Empty;
			IntPtr parentPidl = IntPtr.Zero;
			IntPtr childPidl = IntPtr.Zero;
			IntPtr comObject = IntPtr.Zero;
			try {
				// Get the parents PIDL from the child PIDL.
				GetParentFolderAndPidl(hwnd, ref parentPidl, ref comObject, ref childPidl);
				// If we have the pidl and the folder
				if (comObject != IntPtr.Zero && childPidl != IntPtr.Zero) {
					ShellInterop.ShellNativeMethods.IShellFolder parentFolder =
						ShellInterop.ShellNativeMethods.GetShellFolder(comObject);

					if (parentFolder != null) {
						ShellInterop.ShellNativeMethods.StrRet result = new ShellInterop.ShellNativeMethods.StrRet();
						int hres = parentFolder.GetDisplayNameOf(childPidl,
								0x8000u,
								out result);

						// The StrRet is converted only when the low word of the result is zero;
						// otherwise retValue stays empty.
						if (ShellInterop.ShellNativeMethods.LowWord(hres) == 0) {
							String unicodeString;

							ShellInterop.ShellNativeMethods.StrRetToBSTR(ref result, childPidl, out unicodeString);

							if (unicodeString != null) {
								retValue = unicodeString;
							}
						}
						// Release ref on folder.
						Marshal.ReleaseComObject(parentFolder);
					}
				}
			}
			finally {
				if (comObject != IntPtr.Zero) {
					Marshal.Release(comObject);
				}
				if (parentPidl != IntPtr.Zero) {
					ShellInterop.ShellNativeMethods.IMalloc pIMalloc = ShellInterop.ShellNativeMethods.GetMalloc();
					if (pIMalloc != null) {
						pIMalloc.Free(parentPidl);
						Marshal.ReleaseComObject(pIMalloc);
					}
				}
			}
			return retValue;
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="ShellInterop.ShellNativeMethods.SHBindToParent(System.IntPtr,System.Guid,System.IntPtr@,System.IntPtr@)")]
		private static void GetParentFolderAndPidl(IntPtr hwnd, ref IntPtr retPidl, ref IntPtr parentFolder, ref IntPtr retChildPidl) {
			parentFolder = IntPtr.Zero;
			retChildPidl = IntPtr.Zero;
			IntPtr pIdl = ShellInterop.ShellNativeMethods.SendMessage(hwnd, CDM_GETFOLDERIDLIST, IntPtr.Zero, IntPtr.Zero);
			if (pIdl != new IntPtr(-1)) {
				ShellInterop.ShellNativeMethods.IMalloc pIMalloc = ShellInterop.ShellNativeMethods.GetMalloc();
				if (pIMalloc != null) {
					retPidl = pIMalloc.Alloc((uint) pIdl.ToInt32());
					if (retPidl != IntPtr.Zero) {
						pIdl = ShellInterop.ShellNativeMethods.SendMessage(hwnd, CDM_GETFOLDERIDLIST, pIdl, retPidl);
						if (pIdl != new IntPtr(-1)) {
							ShellInterop.ShellNativeMethods.SHBindToParent(retPidl, ShellInterop.ShellNativeMethods.ShellFolderIid, out parentFolder,
									ref retChildPidl);
						}
					}
					Marshal.ReleaseComObject(pIMalloc);
				}
			}
		}

		/// <summary>
		/// For each name, looks for FileUtility.QuestionMark after the last '/', then for
		/// FileUtility.SuffixEndMarker after that. If the marker is the last character or is
		/// followed by '.', the text from the question mark through the marker position is cut out.
		/// For example, with '?' at 10 and the marker at 15 in a 20-character name, characters 0–9
		/// and 16–19 remain. Names lacking any of the three parts stay unchanged.
		/// </summary>
		private void CleanHttpFileList() {
			for (int i = 0; i < fileNames.Count; i++) {
				string s = fileNames[i];
				int lastSlashPos = s.LastIndexOf(FileUtility.ForwardSlash, StringComparison.OrdinalIgnoreCase);
				if (lastSlashPos != -1) {
					int questionMarkPos = s.IndexOf(FileUtility.QuestionMark, lastSlashPos, StringComparison.OrdinalIgnoreCase);
					if (questionMarkPos != -1) {
						int suffixEndPos = s.IndexOf(FileUtility.SuffixEndMarker, questionMarkPos, StringComparison.OrdinalIgnoreCase);
						if (suffixEndPos != -1 && (suffixEndPos == s.Length - 1 || s[suffixEndPos + 1] == '.')) {
							StringBuilder builder = new StringBuilder(fileNames[i].Substring(0, questionMarkPos));
							if (suffixEndPos != s.Length - 1) {
								builder.Append(fileNames[i].Substring(suffixEndPos + 1));
							}
							fileNames[i] = builder.ToString();
							builder = null;
						}
					}
				}
			}
		}
	}
}
