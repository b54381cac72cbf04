/*
 * COM interface for a Windows Script Host shortcut object. It lets managed code read and set the
 * shortcut's properties and then call Save. Members bind to vtable slots in the order they are
 * declared, so that order must match the COM interface exactly. The _VtblGap methods keep slots
 * for members that are not declared here. Every accessor is InternalCall and runtime-implemented,
 * so the COM runtime supplies all the behaviour.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// TypeIdentifier with ComImport and the Guid lets this interface be treated as equivalent to
    /// other declarations with the same Guid. DefaultMember makes FullName, DispId 0, the default
    /// property.
    /// </summary>
    [ComImport, DefaultMember("FullName"), Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier]
    public interface IWshShortcut
    {
        [DispId(0)]
        string FullName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(1000)]
        string Arguments { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3e8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x3e8)] set; }
        [DispId(0x3e9)]
        string Description { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
        [DispId(0x3ea)]
        string Hotkey { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3ea), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [DispId(0x3ea), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
        [DispId(0x3eb)]
        string IconLocation { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3eb), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x3eb)] set; }
        /// <summary>
        /// The CLR reads a _VtblGap{n}_{count} name as count empty slots. Removing this line would
        /// shift TargetPath and every later member onto the wrong slot.
        /// </summary>
        void _VtblGap1_1(); // RelativePath (put only) holds this slot
        [DispId(0x3ed)]
        string TargetPath { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3ed), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x3ed)] set; }
        /// <summary>
        /// WindowStyle is an int, so it needs no BStr marshalling, unlike the string properties.
        /// </summary>
        [DispId(0x3ee)]
        int WindowStyle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x3ee)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x3ee)] set; }
        [DispId(0x3ef)]
        string WorkingDirectory { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3ef), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x3ef)] set; }
        void _VtblGap2_1(); // Load
        /// <summary>
        /// Save, DispId 0x7d1 (2001), writes out the property values set above, and it sits after
        /// the Load gap slot.
        /// </summary>
        [DispId(0x7d1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Save();
    }
}
