using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace WinClient.Helpers
{
    public class WindowHelper
    {
        // Функции winAPI
        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, uint Msg);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Returns the identifier of the thread that created the specified window and, optionally, the identifier of the process that created the window.
        /// </summary>
        /// <param name="hwnd">A handle to the window.</param>
        /// <param name="lProcessId">A pointer to a variable that receives the process identifier.</param>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetWindowThreadProcessId([In] IntPtr hwnd, out int lProcessId);   

        /// <summary>
        /// These values are passed straight to ShowWindow as its show command and must match the
        /// Win32 SW_* constants.
        /// </summary>
        private const uint SW_HIDE = 0;
        private const uint SW_NORMAL = 1;
        private const uint SW_SHOWMINIMIZED = 2;
        private const uint SW_SHOWMAXIMIZED = 3;
        private const uint SW_SHOWNOACTIVATE = 4;
        private const uint SW_SHOW = 5;
        private const uint SW_MINIMIZE = 6;
        private const uint SW_SHOWMINNOACTIVE = 7;
        private const uint SW_SHOWNA = 8;
        private const uint SW_RESTORE = 9;
        private const uint SW_SHOWDEFAULT = 10;

        /// <summary>
        /// True only when the window currently in the foreground belongs to the process with this
        /// id.
        /// </summary>
        public static bool IsFocusWindow(int processId)
        {
            int id = -1;
            IntPtr w = GetForegroundWindow();
            GetWindowThreadProcessId(w, out id);

            return processId == id;
        }

        /// <summary>
        /// SW_RESTORE returns a minimized or maximized window to its normal size and position. The
        /// ShowWindow result is ignored.
        /// </summary>
        public static void Restore(System.IntPtr hWnd)
        {
            ShowWindow(hWnd, SW_RESTORE);
        }

        /// <summary>
        /// SW_MINIMIZE also activates the next top-level window in Z order.
        /// </summary>
        public static void Minimize(System.IntPtr hWnd)
        {
            ShowWindow(hWnd, SW_MINIMIZE);
        }        
    }
}
