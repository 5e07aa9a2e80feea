namespace Pages.Banner.SpeedTrader.Helpers
{
    /// <summary>Проигрыватель музыки SpeedTrader, один на программу</summary>
    public class MusicPlayer
    {
        private static readonly MusicPlayer instance = new MusicPlayer();

        private MusicPlayer()
        {
        }

        public static MusicPlayer Instance
        {
            get { return instance; }
        }
    }
}
