using System;

namespace Pages
{
    /// <summary>Страница суммы музыкального терминала</summary>
    public interface IEnterSummMusicTerminalPage
    {
        int CurrentSumm { get; set; }
        bool IsMayBeExit();
        event Action AddPayment;
    }
}
