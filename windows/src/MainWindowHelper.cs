namespace windows
{
    /// <summary>
    /// Открытое сервисное окно: интегратор создаёт его и передаёт ему нажатия пин-пада
    /// </summary>
    public static class MainWindowHelper
    {
        public static MainWindow mainWindow { get; set; }
    }
}
