/*
 * Shows a save-as style file dialog and returns one full path in FilePath; it uses the same
 * GetOpenFileName call and Explorer hook as the open dialog. Callers may seed FilePath, the title,
 * filter, filter index and default extension, then call Show. The hook relabels the OK button on
 * init and tracks the current folder on folder changes and OK. On OK it also asks for confirmation
 * when the typed name already exists, keeping the dialog open if the user answers No. After OK,
 * BuildFullPath joins the tracked folder and the returned title, unescaping http paths and
 * stripping a query-like suffix.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
using Fenladex.Common.FileUtils.Properties;

namespace Fenladex.Common.FileUtils {
	public class FileSaveDialog {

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
		private const int WM_COMMAND = 0x111;
		private const int WM_USER = 0x400;
		private const int CDM_GETSPEC = 1124;
		private const int CDM_GETFOLDERIDLIST = 1127;
		private const int FNERR_BUFFERTOOSMALL = 0x3003;
		private const int WM_INITDIALOG = 0x110;
		private const int IDOK = 1;
		private const int FILE_NAME_CONTROL = 1148;
		private const int DWL_MSGRESULT = 0;
		private const int MAX_FILE = 65535;

		private string folderPath;
		private string filePath;
		private string dialogTitle;
		private string filter;
		private int filterIndex;
		private string defExt;

		public FileSaveDialog() {
			folderPath = string.Empty;
			filePath = string.Empty;
			// The default title comes from resources and is also the caption of the overwrite
			// message box.
			dialogTitle = Resources.saveAsText;
			filter = string.Empty;
			defExt = string.Empty;
			filterIndex = -1;
		}

		/// <summary>
		/// Serves as input (initial name in the dialog) and as output after a successful Show; a
		/// cancelled dialog leaves it unchanged.
		/// </summary>
		public string FilePath {
			get { return filePath; }
			set { filePath = value; }
		}

		public string DialogTitle {
			get { return dialogTitle; }
			set { dialogTitle = value; }
		}

		public string Filter {
			get { return filter; }
			set { filter = value; }
		}

		public int FilterIndex {
			get { return filterIndex; }
			set { filterIndex = value; }
		}

		public string DefaultExtension {
			get { return defExt; }
			set { defExt = value; }
		}

		public bool Show(IntPtr ownerWindowHandle) {
			ShellInterop.ShellNativeMethods.OpenFileName ofn = new ShellInterop.ShellNativeMethods.OpenFileName(0);

			ofn.StructSize = Marshal.SizeOf(ofn);

			StringBuilder sb = null;

			// A preset FilePath becomes the initial buffer content. Padding to MAX_FILE with '\0'
			// keeps it terminated, and setting Length truncates a longer path to MAX_FILE
			// characters.
			if(filePath.Length > 0) {
				sb = new StringBuilder(filePath, MAX_FILE);
			}
			else {
				sb = new StringBuilder(MAX_FILE);
			}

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

			// Empty strings are never copied into the struct, so the struct defaults remain for
			// unset title, extension and filter.
			if (defExt.Length > 0) {
				ofn.DefaultExtension = defExt;
			}

			if (filter.Length > 0) {
				ofn.Filter = filter;
			}

			if (filterIndex > -1) {
				ofn.FilterIndex = filterIndex;
			}

			ofn.Hook = new ShellInterop.ShellNativeMethods.FileDialogHook(Hook);

			// No overwrite-prompt or file-must-exist flag is set; the overwrite confirmation is
			// done in Hook on CDN_FILEOK. OFN_NOTESTFILECREATE stops the dialog from creating a
			// test file, and OFN_HIDEREADONLY hides the read-only check box.
			ofn.Flags = OFN_ENABLESIZING | OFN_EXPLORER |
					OFN_NOTESTFILECREATE | OFN_ENABLEHOOK |
					OFN_HIDEREADONLY;

			bool retValue = false;
			int result = ShellInterop.ShellNativeMethods.GetOpenFileName(ref ofn);

			if (result != 0 ||
					ShellInterop.ShellNativeMethods.CommDlgExtendedError() == FNERR_BUFFERTOOSMALL) {

				// The title buffer holds the chosen name without its folder, and folderPath was
				// last set by Hook on CDN_FILEOK; the result replaces any seeded FilePath.
				FilePath = BuildFullPath(folderPath, Marshal.PtrToStringUni(ofn.FileTitleBuffer));
				retValue = true;
			}

			ofn.Dispose();
			return retValue;
		}

		/// <summary>
		/// Uses '/' when FileUtility.IsHttp reports the path as http, else '\', adding it unless
		/// the path already ends with it. For example, 'C:\Temp' and 'a.txt' give 'C:\Temp\a.txt',
		/// and an empty path gives '\a.txt'. For http, the joined string is unescaped, then the
		/// text from the '?' after the last '/' through the suffix marker is removed. This happens
		/// only when the marker ends the string or is followed by '.'. path must not be null.
		/// </summary>
		private static string BuildFullPath(string path, string title) {
			string retValue = string.Empty;
			bool httpFile = FileUtility.IsHttp(path);
			string slash = FileUtility.BackSlash;
			if (httpFile) {
				slash = FileUtility.ForwardSlash;
			}
			if (!path.EndsWith(slash, StringComparison.OrdinalIgnoreCase)) {
				path += slash;
			}
			retValue = path + title;
			if (httpFile) {
				retValue = Uri.UnescapeDataString(retValue);
				string s = retValue;
				int slashPos = s.LastIndexOf(FileUtility.ForwardSlash, StringComparison.OrdinalIgnoreCase);
				if (slashPos != -1) {
					int questionMarkPos = s.IndexOf(FileUtility.QuestionMark, slashPos, StringComparison.OrdinalIgnoreCase);
					if (questionMarkPos != -1) {
						int suffixEndPos = s.IndexOf(FileUtility.SuffixEndMarker, questionMarkPos, StringComparison.OrdinalIgnoreCase);
						if (suffixEndPos != -1 && (suffixEndPos == s.Length - 1 || s[suffixEndPos + 1] == '.')) {
							s = retValue.Substring(0, questionMarkPos);
							// When the marker is the last character this substring is empty, so
							// only the part before '?' remains.
							s += retValue.Substring(suffixEndPos + 1);
							retValue = s;
						}
					}
				}
			}
			return retValue;
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ShellInterop.ShellNativeMethods.SetDlgItemText(System.IntPtr,System.Int32,System.String)")]
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ShellInterop.ShellNativeMethods.SetWindowLong(System.IntPtr,System.Int32,System.Int32)")]
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ShellInterop.ShellNativeMethods.GetWindowText(System.IntPtr,System.Text.StringBuilder,System.Int32)")]
		[SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions")]
		private int Hook(int hwnd, int uiMsg, int wParam, IntPtr lParam) {
			ShellInterop.ShellNativeMethods.NotifyHeader header;
			int retValue = 0;

			switch (uiMsg) {
				case WM_INITDIALOG:
					// The Explorer-style hook receives a child window of the dialog; GetParent
					// reaches the dialog itself, whose IDOK button gets the resource save label.
					ShellInterop.ShellNativeMethods.SetDlgItemText(ShellInterop.ShellNativeMethods.GetParent(new IntPtr(hwnd)),
							IDOK, Resources.saveButtonText);
					break;
				case WM_NOTIFY:
					header = (ShellInterop.ShellNativeMethods.NotifyHeader) Marshal.PtrToStructure(lParam,
							typeof(ShellInterop.ShellNativeMethods.NotifyHeader));

					if (header.NotifyCode == CDN_FOLDERCHANGE ||
							header.NotifyCode == CDN_FILEOK) {
						// Updated before the CDN_FILEOK check below so the existence test uses the
						// folder currently in view.
						folderPath = ToUnicodeFilePath(header.Handle);
					}
					if (header.NotifyCode == CDN_FILEOK) {
						// Reads up to 16384 characters from the name edit control on the parent
						// dialog, trims them, and builds the target with BuildFullPath. If that
						// file exists, a Yes/No box with No as default asks for confirmation.
						IntPtr hwndEdit = ShellInterop.ShellNativeMethods.GetDlgItem(ShellInterop.ShellNativeMethods.GetParent(new IntPtr(hwnd)),
								FILE_NAME_CONTROL);
						if (hwndEdit != IntPtr.Zero) {
							StringBuilder sbEdit = new StringBuilder(16384);
							ShellInterop.ShellNativeMethods.GetWindowText(hwndEdit, sbEdit, 16384);
							string editString = sbEdit.ToString().Trim();
							if (editString.Length > 0) {
								string filePath = FileSaveDialog.BuildFullPath(folderPath, editString);
								bool doCancel = false;
								if (FileUtility.FileExists(filePath)) {
									string msg = string.Format(Application.CurrentCulture,
											Resources.alreadyExistsText, filePath);
									DialogResult result = MessageBox.Show(msg, Resources.saveAsText,
											MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
											MessageBoxDefaultButton.Button2);
									if (result == DialogResult.No) {
										doCancel = true;
									}
								}
								if (doCancel) {
									// Answering No refuses the notification: DWL_MSGRESULT set to
									// 1 plus a nonzero return keeps the dialog open. A Yes answer,
									// a new file or an empty edit box returns 0 and lets it close.
									ShellInterop.ShellNativeMethods.SetWindowLong(new IntPtr(hwnd),
											DWL_MSGRESULT, 1);
									retValue = 1;
								}
							}
						}
					}
					break;
			}

			return retValue;
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
			MessageId = "ShellInterop.ShellNativeMethods.StrRetToBSTR(ShellInterop.ShellNativeMethods+StrRet@,System.IntPtr,System.String@)")]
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
								0x8000u, out result);

						// Only a zero low word of the result leads to conversion; otherwise the
						// empty string is returned.
						if (ShellInterop.ShellNativeMethods.LowWord(hres) == 0) {
							string unicodeString;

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

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ShellInterop.ShellNativeMethods.SHBindToParent(System.IntPtr,System.Guid,System.IntPtr@,System.IntPtr@)")]
		private static void GetParentFolderAndPidl(IntPtr hwnd, ref IntPtr retPidl, ref IntPtr parentFolder, ref IntPtr retChildPidl) {
			parentFolder = IntPtr.Zero;
			retChildPidl = IntPtr.Zero;
			IntPtr pIdl = ShellInterop.ShellNativeMethods.SendMessage(hwnd, CDM_GETFOLDERIDLIST, IntPtr.Zero, IntPtr.Zero);
			if (pIdl != new IntPtr(-1)) {
				ShellInterop.ShellNativeMethods.IMalloc pIMalloc = ShellInterop.ShellNativeMethods.GetMalloc();
				if (pIMalloc != null) {
					// At this point pIdl carries the byte size returned by the first call, not a
					// pointer.
					retPidl = pIMalloc.Alloc((uint) pIdl.ToInt32());
					if (retPidl != IntPtr.Zero) {
						pIdl = ShellInterop.ShellNativeMethods.SendMessage(hwnd, CDM_GETFOLDERIDLIST, pIdl, retPidl);
						if (pIdl != new IntPtr(-1)) {
							ShellInterop.ShellNativeMethods.SHBindToParent(retPidl, ShellInterop.ShellNativeMethods.ShellFolderIid,
									out parentFolder, ref retChildPidl);
						}
					}
					Marshal.ReleaseComObject(pIMalloc);
				}
			}
		}
	}
}
