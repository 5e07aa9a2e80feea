using System;
using pelranix;

namespace Pages
{
    /// <summary>Страница печати дубликата чека</summary>
    public interface IPrintCheckDuplicatePage
    {
        bool CanPrint { get; set; }
        void SetStatus(bool isSuccess, string message);
        event Action<CheckDuplicateParams> onPrintCheck;
    }
}
