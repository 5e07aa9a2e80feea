using System;
using UI;

namespace Pages
{
    /// <summary>Страница с кнопкой инструкции</summary>
    public interface IInstructionProviderPage
    {
        event Action<ControlButton> onInstructionButtonClick;
    }
}
