/*
 * Builds its XAML content and lets callers replace the text shown in MyFadingText.
 */
namespace UI
{
    public partial class PlatLabelKZ
    {
        public PlatLabelKZ()
        {
            InitializeComponent();
        }

        public void SetLabelText(string text)
        {
            MyFadingText.Text = text;
        }
    }
}
