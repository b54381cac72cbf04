/*
 * Declares, for COM interop, the interface of a Windows Script Host shortcut object: string
 * properties for the target, arguments, icon and similar fields, an int window style, and Save to
 * write the shortcut. ComImport with TypeIdentifier marks it as an embedded interop type matched
 * to the COM interface by its Guid.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [DefaultMember("FullName")]
    [TypeIdentifier]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    public interface IWshShortcut
    {
        /// <summary>
        /// Dispatch id 0 is the default member, matching DefaultMember above.
        /// </summary>
        [DispId(0)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Each accessor pair is bound by DispId for late-bound calls, and strings cross as BSTRs.
        /// </summary>
        [DispId(0x3e8)]
        string Arguments { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e8)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e8)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3e9)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e9)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e9)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3ea)]
        string Hotkey { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ea)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ea)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3eb)]
        string IconLocation { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3eb)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3eb)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Placeholder keeping the vtable slot of an undeclared member, so TargetPath and later
        /// members stay at their real slot positions; dispatch id 0x3ec is the one skipped here.
        /// </summary>
        void _VtblGap1_1();

        [DispId(0x3ed)]
        string TargetPath { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ed)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ed)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x3ee)]
        int WindowStyle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ee)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ee)] [param: In] set; }

        [DispId(0x3ef)]
        string WorkingDirectory { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ef)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ef)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Another reserved slot, keeping Save at its correct vtable position after
        /// WorkingDirectory.
        /// </summary>
        void _VtblGap2_1();

        /// <summary>
        /// Must be called after setting properties; assigned values are not written out until then.
        /// </summary>
        [DispId(0x7d1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
}
