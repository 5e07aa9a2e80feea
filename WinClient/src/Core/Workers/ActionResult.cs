namespace WinClient.Core.Workers
{
    /// <summary>
    /// Итог работы воркера: успешна ли задача и сообщение для пользователя при ошибке.
    /// Воркер считается успешным, пока ошибка его не сбросит.
    /// </summary>
    public class ActionResult
    {
        public ActionResult()
        {
            IsSucceed = true;
            Message = string.Empty;
        }

        public bool IsSucceed { get; set; }

        public string Message { get; set; }
    }
}
