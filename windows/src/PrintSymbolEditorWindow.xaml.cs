/*
 * Window that builds, in code at construction time, a grid of 18 columns by 24 rows with equal
 * star-sized cells, and puts one white Border with a black edge in each cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для PrintSymbolEditorWindow.xaml
    /// </summary>
    public partial class PrintSymbolEditorWindow : Window
    {
        /// <summary>
        /// The number of columns (sWidth) and rows (sHeight); InitGrid sizes everything from these
        /// two fields.
        /// </summary>
        private int sWidth = 18;
        private int sHeight = 24;

        public PrintSymbolEditorWindow()
        {
            InitializeComponent();
            InitGrid();
        }
        
        private void InitGrid()
        {
            Border border = null;

            for (int i = 0; i < this.sWidth; i++)
            {
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            }

            for (int i = 0; i < this.sHeight; i++)
            {
                mainGrid.RowDefinitions.Add(new RowDefinition() {
                    Height=new GridLength(1, GridUnitType.Star)
                });
            }

            // i is the column and j is the row, so 18 × 24 = 432 borders are created.
            for (int i = 0; i < this.sWidth; i++)
            {
                for (int j = 0; j < this.sHeight; j++)
                {
                    border = new Border()
                    {
                        Background = Brushes.White,
                        BorderBrush = Brushes.Black,
                        BorderThickness = new Thickness(1)
                    };

                    this.mainGrid.Children.Add(border);
                    // The Grid position is an attached property, so setting it after the border is
                    // added still places it correctly.
                    Grid.SetColumn(border, i);
                    Grid.SetRow(border, j);
                }
            }

             

        }
    }
}
