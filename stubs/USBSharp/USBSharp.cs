// Stand-in for the USBSharp HID helper (not served by any registry): the members HIDUSBDevice
// calls, as thin calls into the Windows SetupAPI, HID and kernel32 functions it wraps.
// Windows only: elsewhere the first call throws DllNotFoundException.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

public class USBSharp
{
    [StructLayout(LayoutKind.Explicit, Size = 64)]
    public struct HIDP_CAPS
    {
        [FieldOffset(8)] public ushort FeatureReportByteLength;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct SP_DEVICE_INTERFACE_DATA
    {
        public int cbSize;
        public Guid InterfaceClassGuid;
        public int Flags;
        public IntPtr Reserved;
    }

    public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

    public IntPtr HidHandle = InvalidHandleValue;
    public SafeFileHandle HidHandleS;
    public IntPtr hDevInfo = InvalidHandleValue;
    public string DevicePathName = string.Empty;
    public HIDP_CAPS myHIDP_CAPS;

    private Guid hidGuid;
    private SP_DEVICE_INTERFACE_DATA interfaceData;

    public void CT_HidGuid() { HidD_GetHidGuid(ref hidGuid); }

    public void CT_SetupDiGetClassDevs() { hDevInfo = SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero, 0x12); }

    public int CT_SetupDiEnumDeviceInterfaces(int memberIndex)
    {
        interfaceData = new SP_DEVICE_INTERFACE_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DATA)) };
        return SetupDiEnumDeviceInterfaces(hDevInfo, IntPtr.Zero, ref hidGuid, memberIndex, ref interfaceData) ? 1 : 0;
    }

    public void CT_SetupDiGetDeviceInterfaceDetail(ref int requiredSize, int size)
    {
        SetupDiGetDeviceInterfaceDetail(hDevInfo, ref interfaceData, IntPtr.Zero, size, ref requiredSize, IntPtr.Zero);
    }

    public void CT_SetupDiGetDeviceInterfaceDetailx(ref int requiredSize, int size)
    {
        IntPtr buffer = Marshal.AllocHGlobal(Math.Max(size, 8));
        try
        {
            Marshal.WriteInt32(buffer, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
            DevicePathName = SetupDiGetDeviceInterfaceDetail(hDevInfo, ref interfaceData, buffer, size, ref requiredSize, IntPtr.Zero)
                ? Marshal.PtrToStringAuto(buffer + 4) : string.Empty;
        }
        finally { Marshal.FreeHGlobal(buffer); }
    }

    public void CT_CreateFile(string path)
    {
        HidHandleS = CreateFile(path, 0xC0000000, 3, IntPtr.Zero, 3, 0, IntPtr.Zero);
        HidHandle = HidHandleS.DangerousGetHandle();
    }

    public bool CT_HidD_GetPreparsedData(SafeFileHandle handle, out IntPtr preparsedData) { return HidD_GetPreparsedData(handle, out preparsedData); }

    public int CT_HidP_GetCaps(IntPtr preparsedData) { return HidP_GetCaps(preparsedData, ref myHIDP_CAPS); }

    public bool Set_HidD_SetFeature(string path, byte[] data, ushort length)
    {
        var report = new byte[length];
        Array.Copy(data, report, Math.Min(data.Length, length));
        return HidD_SetFeature(HidHandleS, report, length);
    }

    public byte[] CT_HidD_GetFeature(ushort length)
    {
        var report = new byte[length];
        return HidD_GetFeature(HidHandleS, report, length) ? report : null;
    }

    public void CT_CloseHandle(IntPtr handle) { CloseHandle(handle); }

    public void CT_SetupDiDestroyDeviceInfoList() { SetupDiDestroyDeviceInfoList(hDevInfo); }

    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern bool WriteFile(SafeFileHandle file, byte[] buffer, uint count, out uint written, ref NativeOverlapped overlapped);

    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern SafeFileHandle CreateFile(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

    [DllImport("kernel32.dll")]
    private static extern bool CloseHandle(IntPtr handle);

    [DllImport("hid.dll")]
    private static extern void HidD_GetHidGuid(ref Guid guid);

    [DllImport("hid.dll")]
    private static extern bool HidD_GetPreparsedData(SafeFileHandle handle, out IntPtr preparsedData);

    [DllImport("hid.dll")]
    private static extern int HidP_GetCaps(IntPtr preparsedData, ref HIDP_CAPS caps);

    [DllImport("hid.dll")]
    private static extern bool HidD_SetFeature(SafeFileHandle handle, byte[] report, int length);

    [DllImport("hid.dll")]
    private static extern bool HidD_GetFeature(SafeFileHandle handle, byte[] report, int length);

    [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SetupDiGetClassDevs(ref Guid guid, IntPtr enumerator, IntPtr parent, int flags);

    [DllImport("setupapi.dll")]
    private static extern bool SetupDiEnumDeviceInterfaces(IntPtr devInfo, IntPtr devInfoData, ref Guid guid, int index, ref SP_DEVICE_INTERFACE_DATA data);

    [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
    private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr devInfo, ref SP_DEVICE_INTERFACE_DATA data, IntPtr detail, int size, ref int requiredSize, IntPtr devInfoData);

    [DllImport("setupapi.dll")]
    private static extern bool SetupDiDestroyDeviceInfoList(IntPtr devInfo);
}
