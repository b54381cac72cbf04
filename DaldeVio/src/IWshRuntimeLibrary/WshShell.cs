using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// Windows Script Host's shell object (COM), declared as its interop assembly declares it: the coclass
    /// interface WshShell over IWshShell3, created through WshShellClass. Only CreateShortcut is used;
    /// the vtable gap stands for the four methods before it.
    /// </summary>
    [ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090"), CoClass(typeof(WshShellClass))]
    public interface WshShell : IWshShell3
    {
    }

    [ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090")]
    public interface IWshShell3
    {
        void _VtblGap1_4();

        [DispId(0x3ea)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    [ComImport, Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"), ClassInterface(ClassInterfaceType.None)]
    public class WshShellClass
    {
    }
}
