using System;
using System.Runtime.InteropServices;

namespace pelranix
{
    /// <summary>Системные операции терминала: часы и питание монитора</summary>
    public static class ServiceFunctions
    {
        /// <summary>Режим монитора (параметр SC_MONITORPOWER)</summary>
        public enum DispalyMode
        {
            Auto = -1,
            Shutdown = 2,
            On = Auto,
            Off = Shutdown
        }

        [StructLayout(LayoutKind.Sequential)]
        struct SYSTEMTIME
        {
            public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        }

        [DllImport("kernel32.dll")]
        static extern bool SetSystemTime(ref SYSTEMTIME time);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        const uint WM_SYSCOMMAND = 0x0112;
        const int SC_MONITORPOWER = 0xF170;

        /// <summary>Выставляет системные часы; время - UTC</summary>
        public static void SetTime(DateTime utc)
        {
            SYSTEMTIME t = new SYSTEMTIME
            {
                wYear = (ushort)utc.Year, wMonth = (ushort)utc.Month, wDayOfWeek = (ushort)utc.DayOfWeek, wDay = (ushort)utc.Day,
                wHour = (ushort)utc.Hour, wMinute = (ushort)utc.Minute, wSecond = (ushort)utc.Second, wMilliseconds = (ushort)utc.Millisecond
            };
            if (!SetSystemTime(ref t))
                Logs.AddToProgrammerLog("Не удалось установить системное время: ошибка " + Marshal.GetLastWin32Error());
        }

        /// <summary>Включает (Auto) или выключает (Shutdown) монитор окна handle</summary>
        public static void SetDisplayMode(IntPtr handle, DispalyMode mode)
        {
            SendMessage(handle, WM_SYSCOMMAND, (IntPtr)SC_MONITORPOWER, (IntPtr)(int)mode);
        }
    }
}
