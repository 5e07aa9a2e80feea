using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace devices.WatchDogs.UsbHid
{
    /// <summary>
    /// Перечисление HID-устройств через SetupAPI/HID (только Windows; в других системах список пуст)
    /// </summary>
    public static class HIDBrowse
    {
        public static IEnumerable<HIDInfo> Browse()
        {
            var list = new List<HIDInfo>();
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return list;

            Guid guid;
            HidD_GetHidGuid(out guid);
            IntPtr info = SetupDiGetClassDevs(ref guid, IntPtr.Zero, IntPtr.Zero, 0x12); // PRESENT | DEVICEINTERFACE
            try
            {
                var data = new SP_DEVICE_INTERFACE_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DATA)) };
                for (int i = 0; SetupDiEnumDeviceInterfaces(info, IntPtr.Zero, ref guid, i, ref data); i++)
                {
                    int size = 0;
                    SetupDiGetDeviceInterfaceDetail(info, ref data, IntPtr.Zero, 0, ref size, IntPtr.Zero);
                    IntPtr detail = Marshal.AllocHGlobal(size);
                    string path;
                    try
                    {
                        Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                        if (!SetupDiGetDeviceInterfaceDetail(info, ref data, detail, size, ref size, IntPtr.Zero))
                            continue;
                        path = Marshal.PtrToStringAuto(detail + 4);
                    }
                    finally { Marshal.FreeHGlobal(detail); }

                    using (var handle = CreateFile(path, 0, 3, IntPtr.Zero, 3, 0, IntPtr.Zero))
                    {
                        var attrs = new HIDD_ATTRIBUTES { Size = Marshal.SizeOf(typeof(HIDD_ATTRIBUTES)) };
                        if (handle.IsInvalid || !HidD_GetAttributes(handle, ref attrs))
                            continue;
                        var product = new StringBuilder(128);
                        var serial = new StringBuilder(128);
                        var maker = new StringBuilder(128);
                        HidD_GetProductString(handle, product, 256);
                        HidD_GetSerialNumberString(handle, serial, 256);
                        HidD_GetManufacturerString(handle, maker, 256);
                        list.Add(new HIDInfo(product.ToString(), serial.ToString(), maker.ToString(), path, attrs.VendorID, attrs.ProductID));
                    }
                }
            }
            finally { SetupDiDestroyDeviceInfoList(info); }
            return list;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVICE_INTERFACE_DATA { public int cbSize; public Guid InterfaceClassGuid; public int Flags; public IntPtr Reserved; }

        [StructLayout(LayoutKind.Sequential)]
        private struct HIDD_ATTRIBUTES { public int Size; public short VendorID; public short ProductID; public short VersionNumber; }

        [DllImport("hid.dll")] private static extern void HidD_GetHidGuid(out Guid guid);
        [DllImport("hid.dll")] private static extern bool HidD_GetAttributes(SafeFileHandle h, ref HIDD_ATTRIBUTES a);
        [DllImport("hid.dll", CharSet = CharSet.Unicode)] private static extern bool HidD_GetProductString(SafeFileHandle h, StringBuilder s, int len);
        [DllImport("hid.dll", CharSet = CharSet.Unicode)] private static extern bool HidD_GetSerialNumberString(SafeFileHandle h, StringBuilder s, int len);
        [DllImport("hid.dll", CharSet = CharSet.Unicode)] private static extern bool HidD_GetManufacturerString(SafeFileHandle h, StringBuilder s, int len);
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)] private static extern IntPtr SetupDiGetClassDevs(ref Guid g, IntPtr e, IntPtr p, int flags);
        [DllImport("setupapi.dll")] private static extern bool SetupDiEnumDeviceInterfaces(IntPtr i, IntPtr d, ref Guid g, int index, ref SP_DEVICE_INTERFACE_DATA data);
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)] private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr i, ref SP_DEVICE_INTERFACE_DATA data, IntPtr detail, int size, ref int required, IntPtr d);
        [DllImport("setupapi.dll")] private static extern bool SetupDiDestroyDeviceInfoList(IntPtr i);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string name, uint access, uint share, IntPtr sec, uint creation, uint flags, IntPtr template);
    }
}
