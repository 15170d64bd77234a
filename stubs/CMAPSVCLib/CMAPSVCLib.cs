// Stand-in for the C-MAP service's COM type library, which only the C-MAP service installs on
// Windows. It declares the two types the helper calls, as a type-library import declares them;
// libole32.so (ole32.c) serves the object behind them.
namespace CMAPSVCLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The property interface of the C-MAP service configuration object.
    /// </summary>
    [ComImport]
    [Guid("ae4dcd38-b8a9-4d4c-a35b-cce64c31d326")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGeoProperties
    {
        void get_PropertyRemote(int property, ref object value);

        void set_Property(int property, object value);
    }

    /// <summary>
    /// The C-MAP service configuration object.
    /// </summary>
    [ComImport]
    [Guid("3cbe24ae-278c-414b-a7d5-a549005948a3")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CMapServiceConfig
    {
    }
}
