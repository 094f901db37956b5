using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Entry points into native code. RegisterWindowMessageA and SHAppBarMessage are bound by DllImport
/// to user32.dll and shell32.dll; the others carry only the Unmanaged flag and have no binding.
/// Callers pass raw pointers.
/// </summary>
internal class Module
{
    /// <summary>
    /// lpString must point to a null-terminated ANSI string.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("user32.dll")]
    public static unsafe extern uint RegisterWindowMessageA(sbyte* lpString);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static unsafe extern void* @new(System.UInt32 __inSize);

    /// <summary>
    /// pData must point to a filled _AppBarData; dwMessage selects the app bar operation.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, DllImport("shell32.dll")]
    public static unsafe extern uint SHAppBarMessage(uint dwMessage, _AppBarData* pData);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static unsafe extern int CoInitialize(void* pvReserved);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern uint _WinMainCRTStartup();
}
