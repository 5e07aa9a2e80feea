using System.Windows.Forms;

namespace WinClient.Core.Printers
{
    /// <summary>
    /// Сообщения печатного воркера (он работает и в фоновых потоках, поэтому окно WinForms)
    /// </summary>
    public static class MessageBoxHelper
    {
        public static void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, "WinClient", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
