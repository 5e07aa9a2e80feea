/*
 * A wait window that shows a status label, a stack of added message labels and a progress
 * indicator while startup work runs on the UI thread. The constructor chooses a colour scheme.
 * Blue and Orange load their image from the Content folder under the current directory, but only
 * when that file exists. BlackWhite sets a black background. Every other case keeps the orange
 * defaults. Callers update the window through the underscore methods and call Refresh between
 * blocking steps so pending changes get drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using pelranix;
using System.IO;




namespace windows
{
    /// <summary>
    /// Логика взаимодействия для WaitForm.xaml
    /// </summary>
    public partial class WaitForm : Window
    {
        private const string img_path = "";
        /// <summary>
        /// mainColor is used for label1, scriptColor for added labels, and errorColor for added
        /// labels flagged as errors.
        /// </summary>
        private Color mainColor;
        private Color scriptColor;
        private Color errorColor;
        /// <summary>
        /// Accepts a relative or absolute path. BeginInit and EndInit set the URI before the bitmap
        /// is created, then the bitmap goes into image1.
        /// </summary>
        private void LoadImage(string Path)
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = new Uri(Path, UriKind.RelativeOrAbsolute);
            img.EndInit();
            image1.Source = img;
        }

        private void LoadImage()
        {
            // Any failure building or loading this image is ignored, and image1 keeps its current
            // source.
            try
            {
                image1.Source = new BitmapImage(new Uri(FullImgPath));
            }
            catch { };
        }

        private string FullImgPath
        {
            get
            {
                // Ends with a backslash, so file names are appended directly. It follows
                // Environment.CurrentDirectory, so it moves if the process changes its working
                // directory.
                return Environment.CurrentDirectory + @"\Content\";
            }
        }
        /// <summary>
        /// Схемы цветов текста для окна ожидания
        /// </summary>
        public enum ColorScheme { Orange, Blue, Default, BlackWhite }

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="Scheme">цветовая схема окна ожидания</param>
        public WaitForm(ColorScheme Scheme)
        {
            // The defaults equal the Orange values. Default, and Blue or Orange with a missing
            // image file, end up with these colours.
            errorColor = Color.FromRgb(208, 0, 0);
            mainColor = Color.FromRgb(244, 100, 23);
            scriptColor = Color.FromRgb(255, 255, 255);

            InitializeComponent();


            // Errors while checking or loading files are swallowed, keeping whatever colours were
            // already assigned.
            try
            {
                if (Scheme == ColorScheme.Blue && File.Exists(FullImgPath + "WaitFormBlue.gif"))
                {
                    LoadImage(FullImgPath + "WaitFormBlue.gif");
                    this.mainColor = Color.FromRgb(53, 130, 213);
                    this.scriptColor = Color.FromRgb(255, 255, 255);
                    this.errorColor = Color.FromRgb(150, 0, 0);

                }
                else if (Scheme == ColorScheme.Orange && File.Exists(FullImgPath + "WaitFormOrange.png"))
                {
                    LoadImage(FullImgPath + "WaitFormOrange.png");
                    this.mainColor = Color.FromRgb(244, 100, 23);
                    this.scriptColor = Color.FromRgb(255, 255, 255);
                    this.errorColor = Color.FromRgb(208, 0, 0);
                }
                else if (Scheme == ColorScheme.BlackWhite)
                {
                    MainGrid.Background = Brushes.Black;
                    this.mainColor = Color.FromRgb(255, 255, 255);
                    this.scriptColor = Color.FromRgb(255, 255, 255);
                    this.errorColor = Color.FromRgb(160, 160, 160);
                }
            }
            catch { };
            LoadImage();
            // label1 starts in mainColor, but _SetText later replaces it with blue.
            label1.Foreground = new SolidColorBrush(this.mainColor);
        }



        /// <summary>
        /// Дефолтные параметры окна ожидания
        /// </summary>
        public WaitForm() : this(ColorScheme.Default) { }


        /// <summary>
        /// Устанавливает текст надписи
        /// </summary>
        /// <param name="text">Текст</param>
        public void _SetText(string text)
        {
            label1.Foreground = Brushes.Blue;
            label1.Content = text;
        }

        /// <summary>
        /// Добавляет новую надпись
        /// </summary>
        /// <param name="text">надпись</param>
        /// <param name="useErrorColor">использовать ошибочный цвет</param>
        public void _CreateNewLabel(string text, bool useErrorColor)
        {
            try
            {
                System.Windows.Controls.Label label = new System.Windows.Controls.Label();

                label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                label.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Each added label is 25 high and stacks in stackPanel1 until _DeleteAllLabels
                // clears them.
                label.Height = 25;
                if (useErrorColor)
                {
                    label.Foreground = new SolidColorBrush(this.errorColor);
                }
                else
                {
                    label.Foreground = new SolidColorBrush(this.scriptColor);
                }
                label.Content = text;
                this.stackPanel1.Children.Add(label);

            }
            catch { };
        }

        /// <summary>
        /// удаляет все надписи
        /// </summary>
        public void _DeleteAllLabels()
        {
            stackPanel1.Children.Clear();
        }

        /// <summary>
        /// Устанавливает значение на Progressbar
        /// </summary>
        /// <param name="val">Значение</param>
        public void _SetProgressBarValue(double val)
        {
            // Any value outside 0 to 100 switches to an indeterminate bar 490 wide. A value in
            // range also drives Krutilka, truncated to an int (42.7 gives 42), and sets the bar
            // back to 480 wide.
            if (val < 0 || val > 100)
            {
                progressBar1.IsIndeterminate = true;
                progressBar1.Width = 490;
            }
            else
            {
                Krutilka.Progress = (int)val;
                progressBar1.Value = val;
                progressBar1.Width = 480;
                progressBar1.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Перерисовывает окно, пока поток запуска занят
        /// </summary>
        public void Refresh()
        {
            // Invoking an empty action at Render priority on the window's own dispatcher runs
            // synchronously. It returns only after queued work at Render priority or higher has
            // been processed, so changes appear while the caller keeps the thread busy.
            Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => { }));
        }

    }
}
