using System;

namespace Integrator
{
    /// <summary>
    /// Провайдер вернул успешный результат ответа, однако на выходе сеанс был не успешно завершен
    /// Касса возвращается в предидущее состояние либо на страницу авторизации
    /// </summary>
    public sealed class NoSuccessCallException: Exception
    {
        public NoSuccessCallException(): base()
        {
        }
    }
}
