/*
 * Declares Win32 and shell entry points from comdlg32, user32, shell32 and shlwapi, together with
 * the marshalled structs and COM interfaces they exchange. TryGetDisplayName uses them to turn a
 * shell item ID list into a name. It first asks for a file-system path, and if there is none, it
 * binds to the item's parent folder and asks that folder for the child's display name. The static
 * constructor fills ShellFolderIid before any member of the class runs, and the bind step depends
 * on that value.
 */
#pragma warning disable 1591
#define CODE_ANALYSIS

using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ShellInterop
{
    internal static partial class ShellNativeMethods
    {
        /// <summary>
        /// Interface ID passed to SHBindToParent so the parent folder comes back as the interface
        /// GetShellFolder wraps.
        /// </summary>
        internal static System.Guid ShellFolderIid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ShellNativeMethods()
        {
            // The static constructor runs before any member of ShellNativeMethods is touched, so
            // TryGetDisplayName always sees this value set.
            ShellFolderIid = new System.Guid(GuidCatalog.StringTable.GetString(4614));
        }

        /// <summary>
        /// Marshalled by value to GetOpenFileName, so the field order must stay exactly as declared
        /// for the native side to read the right offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OpenFileName : IDisposable {
            /// <summary>
            /// comdlg32 reads this size to decide which layout it received, so the caller must pass
            /// the marshalled size of this struct.
            /// </summary>
            public int StructSize;
            public IntPtr OwnerWindow;
            public IntPtr Instance;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Filter;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string CustomFilter;
            public int MaxCustomFilter;
            public int FilterIndex;
            [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
            public IntPtr FileBuffer;
            public int MaxFile;
            [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
            public IntPtr FileTitleBuffer;
            public int MaxFileTitle;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string InitialDirectory;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Title;
            public int Flags;
            /// <summary>
            /// The native side fills these offsets after a selection: the character index of the
            /// file name and of its extension inside FileBuffer.
            /// </summary>
            public short FileOffset;
            public short ExtensionOffset;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string DefaultExtension;
            public IntPtr CustomData;
            public FileDialogHook Hook;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string TemplateName;
            public IntPtr ReservedCode;
            public int ReservedData;
            public int ExtendedFlags;

            /// <summary>
            /// Every field is set because a C# struct constructor must assign all fields; strings
            /// start as "" rather than null, so they marshal as pointers to empty strings.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public OpenFileName(int structSize)
            {
                StructSize = structSize;
                OwnerWindow = IntPtr.Zero;
                Instance = IntPtr.Zero;
                Filter = "";
                CustomFilter = "";
                MaxCustomFilter = 0;
                FilterIndex = 0;
                FileBuffer = IntPtr.Zero;
                MaxFile = 0;
                FileTitleBuffer = IntPtr.Zero;
                MaxFileTitle = 0;
                InitialDirectory = "";
                Title = "";
                Flags = 0;
                FileOffset = 0;
                ExtensionOffset = 0;
                DefaultExtension = "";
                CustomData = IntPtr.Zero;
                Hook = null;
                TemplateName = "";
                ReservedCode = IntPtr.Zero;
                ReservedData = 0;
                ExtendedFlags = 0;
            }

            /// <summary>
            /// Both buffers are released with FreeHGlobal, so they must have been allocated with
            /// Marshal.AllocHGlobal. Zeroing each pointer makes a second Dispose a no-op. Because
            /// this is a value type, a copy keeps its own pointer fields, and disposing one copy
            /// does not clear the other's.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose() {
                if ( FileBuffer != IntPtr.Zero ) {
                    Marshal.FreeHGlobal( FileBuffer );
                    FileBuffer = IntPtr.Zero;
                }
                if ( FileTitleBuffer != IntPtr.Zero ) {
                    Marshal.FreeHGlobal( FileTitleBuffer );
                    FileTitleBuffer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Returns nonzero when the user picks a file; zero on cancel or error, after which
        /// CommDlgExtendedError tells the two apart.
        /// </summary>
        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetOpenFileName(ref OpenFileName openFileName);


        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr SendMessage(IntPtr window, int message, IntPtr wParam, IntPtr lParam);

        [DllImport("comdlg32.dll", CharSet = CharSet.Ansi)]
        internal static extern int CommDlgExtendedError();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SetDlgItemText(IntPtr dialog, int itemId, string text);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetWindowText(IntPtr window, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetParent(IntPtr window);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetDlgItem(IntPtr dialog, int itemId);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        internal static extern int SetWindowLong(IntPtr window, int index, int newLong);


        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        internal static extern uint SHGetSpecialFolderLocation(IntPtr owner, int folder, out IntPtr idList);

        [DllImport("shell32.dll")]
        internal static extern int SHGetMalloc(out IntPtr malloc);

        /// <summary>
        /// On success, parentFolder holds a counted interface pointer that the caller must release,
        /// and lastItem points at the final item of idList.
        /// </summary>
        [DllImport("shell32.dll")]
        internal static extern int SHBindToParent(IntPtr idList, [MarshalAs(UnmanagedType.LPStruct)] Guid iid, out IntPtr parentFolder, ref IntPtr lastItem);

        /// <summary>
        /// Converts the STRRET that GetDisplayNameOf filled into a managed string.
        /// </summary>
        [DllImport("shlwapi.dll")]
        internal static extern int StrRetToBSTR(ref StrRet strRet, IntPtr idList, [MarshalAs(UnmanagedType.BStr)] out string name);

        /// <summary>
        /// The path buffer must already have its full length set before the call, as
        /// TryGetDisplayName does.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SHGetPathFromIDList(IntPtr idList, StringBuilder path);

        [DllImport("shell32.dll")]
        internal static extern IntPtr SHBrowseForFolder(ref BrowseInfo browseInfo);

        // NMHDR: the header of a WM_NOTIFY message.
        [StructLayout(LayoutKind.Sequential)]
        internal struct NotifyHeader
        {
            public IntPtr Handle;
            public IntPtr ControlId;
            public int NotifyCode;
        }

        // STRRET: uType, then a union holding up to a char[260] (264 bytes on 32 bits, 272 on 64).
        [StructLayout(LayoutKind.Sequential, Size = 272)]
        internal struct StrRet
        {
            public uint Type;
            public IntPtr OleString;
            public IntPtr Reserved;
            public uint Offset;
            public IntPtr Data;
        }

        internal struct BrowseInfo
        {
            public IntPtr OwnerWindow;
            public IntPtr RootItem;
            [MarshalAs(UnmanagedType.LPStr)]
            public string DisplayName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Title;
            public System.UInt32 Flags;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public BrowseCallbackProc Callback;
            public IntPtr CallbackData;
            public int Image;
        }

        /// <summary>
        /// Member order decides which vtable slot each call uses, so members must not be reordered
        /// or removed from the middle.
        /// </summary>
        [ComImport, Guid("000214E6-0000-0000-C000-000000000046"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IShellFolder
        {
            /// <summary>
            /// PreserveSig makes each method return its HRESULT as an int instead of throwing, so
            /// callers must test the result themselves.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ParseDisplayName(IntPtr owner, IntPtr bindContext, [MarshalAs(UnmanagedType.LPWStr)] string displayName, ref uint eaten, out IntPtr idList, ref uint attributes);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int EnumObjects(IntPtr owner, int flags, out IntPtr enumIdList);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int BindToObject(IntPtr idList, IntPtr bindContext, System.Guid iid, out IntPtr result);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int BindToStorage(IntPtr idList, IntPtr bindContext, System.Guid iid, out IntPtr result);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int CompareIDs(int sortParameter, IntPtr idList1, IntPtr idList2);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int CreateViewObject(IntPtr owner, System.Guid iid, out IntPtr result);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetAttributesOf(uint count, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=0)] IntPtr[] idLists, ref uint attributes);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetUIObjectOf(IntPtr owner, uint count, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] idLists, ref System.Guid iid, IntPtr reserved, out IntPtr result);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetDisplayNameOf(IntPtr idList, uint flags, out StrRet name);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetNameOf(IntPtr owner, IntPtr idList, [MarshalAs(UnmanagedType.LPWStr)] string name, uint flags, out IntPtr newIdList);
        }

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         Guid("00000002-0000-0000-C000-000000000046")]
        internal interface IMalloc
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            IntPtr Alloc(uint size);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            void Free(IntPtr block);
        }

        /// <summary>
        /// Keeps only the low 16 bits, for example 0x80004005 gives 0x4005 (nonzero) and 0 gives 0;
        /// callers treat 0 as success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static short LowWord(int value)
        {
            value &= 0xffff;
            return (short) value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Type GetShellFolderType()
        {
            return typeof (IShellFolder);
        }

        /// <summary>
        /// Wraps a raw IUnknown pointer in a runtime-callable wrapper typed as IShellFolder; the
        /// raw pointer still needs its own Marshal.Release, as TryGetDisplayName shows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IShellFolder GetShellFolder(IntPtr unknown)
        {
            return (IShellFolder) Marshal.GetTypedObjectForIUnknown(unknown, GetShellFolderType());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Type GetMallocType()
        {
            return typeof (IMalloc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ShellInterop.ShellNativeMethods.SHGetMalloc(System.IntPtr@)")]
        internal static IMalloc GetMalloc()
        {
            IntPtr mallocPointer;
            // The HRESULT from SHGetMalloc is not examined; the out pointer is wrapped as
            // returned.
            SHGetMalloc( out mallocPointer );
            return (IMalloc) Marshal.GetTypedObjectForIUnknown( mallocPointer, GetMallocType() );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="ShellInterop.ShellNativeMethods.StrRetToBSTR(ShellInterop.ShellNativeMethods+StrRet@,System.IntPtr,System.String@)")]
        internal static bool TryGetDisplayName(IntPtr itemIdList, out string displayName)
        {
            // Returns true with displayName set when either the path lookup or the parent-folder
            // lookup succeeds; otherwise returns false with displayName null.
            bool found = false;
            displayName = null;
            // Capacity and Length are both set so the native call sees 32768 writable characters;
            // ToString then yields the text up to the terminator the shell wrote.
            var pathBuffer = new StringBuilder( 32768 );
            pathBuffer.Length = 32768;
            // A result greater than zero means the item maps to a file-system path; virtual items
            // fall through to the parent-folder route.
            if(SHGetPathFromIDList(itemIdList, pathBuffer) > 0)
            {
                displayName = pathBuffer.ToString();
                found = true;
            }
            else
            {
                IntPtr childIdList = IntPtr.Zero;
                IntPtr parentFolderPointer = IntPtr.Zero;
                // childIdList is passed by ref and starts at zero, so the check after this block
                // can tell whether the bind produced a child pointer.
                int result = SHBindToParent(itemIdList, ShellFolderIid, out parentFolderPointer, ref childIdList);
                if(LowWord(result) == 0)
                {
                    var parentFolder = GetShellFolder(parentFolderPointer);
                    if(parentFolder != null)
                    {
                        StrRet strRet = new StrRet();
                        // found depends only on this HRESULT; the return value of the StrRetToBSTR
                        // call that follows is not checked.
                        result = parentFolder.GetDisplayNameOf(childIdList, 32768, out strRet);
                        if(LowWord(result) == 0)
                        {
                            StrRetToBSTR(ref strRet, childIdList, out displayName);
                            found = true;
                        }
                        // Releases the wrapper created by GetShellFolder before the raw pointer is
                        // released below, so the two references are dropped separately.
                        Marshal.ReleaseComObject(parentFolder);
                    }
                }
                if(childIdList != IntPtr.Zero)
                {
                    IMalloc malloc = GetMalloc();
                    Marshal.ReleaseComObject(malloc);
                }
                // parentFolderPointer stays zero when the bind fails, so Release runs only for a
                // pointer SHBindToParent actually returned.
                if(parentFolderPointer != IntPtr.Zero)
                {
                    Marshal.Release(parentFolderPointer);
                }
            }
            return found;
        }
    }
}
