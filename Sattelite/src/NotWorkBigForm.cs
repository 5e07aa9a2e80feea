using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sattelite
{
    /// <summary>
    /// Окно на весь экран "Временно не работает" с обратным отсчетом на время перезапуска клиента.
    /// </summary>
    public class NotWorkBigForm : Form
    {
        private readonly Label label = new Label();

        public NotWorkBigForm()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            TopMost = true;
            ShowInTaskbar = false;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Font = new Font(FontFamily.GenericSansSerif, 36, FontStyle.Bold);
            Controls.Add(label);
        }

        /// <summary>
        /// Сколько секунд осталось до запуска клиента.
        /// </summary>
        public int Second
        {
            set { label.Text = "Терминал временно не работает" + Environment.NewLine + value + " сек."; }
        }
    }
}
