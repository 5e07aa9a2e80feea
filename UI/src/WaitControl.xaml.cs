/*
 * Code-behind whose only work is calling InitializeComponent, which loads the control's content
 * from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace UI
{
    /// <summary>
    ///     Логика взаимодействия для WaitControl.xaml
    /// </summary>
    public partial class WaitControl
    {
        public WaitControl()
        {
            InitializeComponent();
        }
    }
}
