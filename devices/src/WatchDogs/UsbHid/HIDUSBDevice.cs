/*
 * Wraps a HID USB device chosen by vendor and product ID strings, so callers can read and write
 * feature reports through one shared USBSharp helper. The constructor stores the IDs and connects
 * at once. Connecting enumerates HID device interfaces, opens the first whose path contains the
 * IDs, then reads the device capabilities to learn the feature report length that later reads and
 * writes use. Dispose closes the device handle and the device info list when they are valid. A
 * nested report class writes raw output reports and turns exceptions into false.
 */
namespace devices.WatchDogs.UsbHid {
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Threading;

    public class HIDUSBDevice : IDisposable
    {
        /// <summary>
        /// Status value that CT_HidP_GetCaps must return before the capabilities are trusted.
        /// </summary>
        public const int HIDP_STATUS_SUCCESS = 0x110000;
        private bool Disposed;
        private string VendorID;
        private string ProductID;
        private string DevicePath;

        /// <summary>
        /// Set only when GetCaps succeeds, and passed as the buffer size to both ReadFeature and
        /// WriteFeature, so it stays 0 after a failed connect.
        /// </summary>
        public ushort FeatureReportByteLength { get; private set; }
        public bool ConnectionState { get; private set; }

        private USBSharp UsbDevice = new USBSharp();

        #region Constructors and Destructors
        public HIDUSBDevice(string vID, string pID) {
            this.SetDeviceData(vID, pID);
            this.ConnectDevice();
        }
        #endregion

        public bool ConnectDevice() {
            this.SearchDevice();

            /// This device is a Hid Class device.
            /// Use Hid class routines to interrogate the device
            /// Get the Hid's PreparsedData
            IntPtr PreparsedData = IntPtr.Zero;

            if (UsbDevice.CT_HidD_GetPreparsedData(UsbDevice.HidHandleS, out PreparsedData)) {
                /// From PreparsedData, get the HIDP_CAPS structure.
                /// The structure contains usage, usage page, and 
                /// the lengths of the inpReport, Out, and Feature Reports
                if (UsbDevice.CT_HidP_GetCaps(PreparsedData) == HIDP_STATUS_SUCCESS) {
                    FeatureReportByteLength = UsbDevice.myHIDP_CAPS.FeatureReportByteLength;
                    // Returns the flag set by SearchDevice, so the result is true only when a
                    // matching device was found and its capabilities were read.
                    return ConnectionState;
                }
            }
            return false;
        }

        private bool SearchDevice() {
            Boolean DeviceFound = false;
            DevicePath = string.Empty;

            UsbDevice.CT_HidGuid();
            UsbDevice.CT_SetupDiGetClassDevs();

            Int32 EnumIndex = -1;
            Int32 MemberIndex = 0;
            Int32 Counter = 0;
            Int32 MyDeviceDetailData = 0;

            // Runs until enumeration returns 0 for no more interfaces, or until a match breaks out
            // of the loop.
            while (EnumIndex != 0) {

                EnumIndex = UsbDevice.CT_SetupDiEnumDeviceInterfaces(MemberIndex);

                // The first call passes size 0 and gets back the size in MyDeviceDetailData. The
                // second call then uses that size through Counter.
                UsbDevice.CT_SetupDiGetDeviceInterfaceDetail(ref MyDeviceDetailData, 0);

                Counter = MyDeviceDetailData;

                UsbDevice.CT_SetupDiGetDeviceInterfaceDetailx(ref MyDeviceDetailData, Counter);

                // Both IDs are lowercased before matching. For example, "AB" and "CD" give
                // "ab&cd". IndexOf compares case-sensitively.
                String devicePathUSB = VendorID.ToLower() + "&" + ProductID.ToLower();

                // The test is greater than 0, so a path that begins with the ID text does not
                // count as a match.
                if (UsbDevice.DevicePathName.IndexOf(devicePathUSB) > 0) {
                    DevicePath = UsbDevice.DevicePathName;
                    DeviceFound = true;

                    Counter = 0;
                    MyDeviceDetailData = 0;

                    // Opens the matched device. This handle is what the capability query and later
                    // I/O rely on.
                    UsbDevice.CT_CreateFile(DevicePath);
                    break;
                }
                MemberIndex += 1;
            }

            // Stays false when the loop ends without a match.
            ConnectionState = DeviceFound;
            return ConnectionState;
        }

        public bool WriteFeature(byte[] bytes) {
            // Passes DevicePath, which is empty when no device was found.
            return UsbDevice.Set_HidD_SetFeature(DevicePath, bytes, FeatureReportByteLength);
        }

        public byte[] ReadFeature() {
            return UsbDevice.CT_HidD_GetFeature(FeatureReportByteLength);
        }

        public void SetDeviceData(string vID, string pID) {
            this.VendorID = vID;
            this.ProductID = pID;
        }

        #region Methods
        #region Implementation of IDisposable

        public void Dispose() {
            // Этот код добавлен для корректной реализации шаблона высвобождаемого класса.
            this.Dispose(true);
            // Предотвратить повторное высвобождение финализатором.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposeManagedResources) {
            // The Disposed flag makes every call after the first do nothing.
            if (!this.Disposed) {
                if (UsbDevice.HidHandle != USBSharp.InvalidHandleValue) {
                    UsbDevice.CT_CloseHandle(UsbDevice.HidHandle);
                }

                if (UsbDevice.hDevInfo != USBSharp.InvalidHandleValue) {
                    UsbDevice.CT_SetupDiDestroyDeviceInfoList();
                }

                this.Disposed = true;
            }
        }
        #endregion
        #endregion

        #region Nested Classes

        internal abstract class HostReport {
            #region Methods
            protected abstract bool ProtectedWrite(SafeFileHandle hidHandleS, byte[] reportBuffer);

            /// <summary>
            /// Any exception thrown by the subclass write becomes a false result. The arguments are
            /// passed on in the reverse order.
            /// </summary>
            internal bool Write(byte[] reportBuffer, SafeFileHandle hidHandleS) {
                try {
                    return this.ProtectedWrite(hidHandleS, reportBuffer);
                }
                catch (Exception) {
                    return false;
                }
            }
            #endregion
        }

        internal class OutputReport : HostReport {
            protected override bool ProtectedWrite(SafeFileHandle hidHandleS, byte[] outputReportBuffer) {
                try {
                    uint written;
                    NativeOverlapped overlapped = new NativeOverlapped();

                    // Writes the whole buffer with a zeroed NativeOverlapped. Only the boolean
                    // result is returned, and the written count is not checked.
                    return USBSharp.WriteFile(hidHandleS, outputReportBuffer, (uint)outputReportBuffer.Length, out written, ref overlapped);
                }
                catch (Exception) {
                    return false;
                }
            }
        }
        #endregion
    }
}
