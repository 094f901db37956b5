using System;
using System.Runtime.CompilerServices;
using System.Security;

/// <summary>
/// Entry points into the native image; each is bound by the Unmanaged flag rather than DllImport,
/// so there is no marshalling and callers pass raw pointers.
/// </summary>
internal class Module
{
    /// <summary>
    /// lpString must point to a null-terminated ANSI string.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static unsafe extern uint RegisterWindowMessageA(sbyte* lpString);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static unsafe extern void* @new(System.UInt32 __inSize);

    /// <summary>
    /// pData must point to a filled _AppBarData; dwMessage selects the app bar operation.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static unsafe extern uint SHAppBarMessage(uint dwMessage, _AppBarData* pData);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static unsafe extern int CoInitialize(void* pvReserved);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    public static extern uint _WinMainCRTStartup();
}
