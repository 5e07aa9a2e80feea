namespace Integrator.States.SollaTro
{
    /// <summary>
    /// Авторизация получателя, в счёте которого клиент сам выбирает строки к оплате: та же
    /// расширенная проверка (страница со счётом, где отмечают строки), тот же переход к вводу суммы.
    /// </summary>
    public class SollaTroAuthorizationChoice : SollaTroAuthorizationExtended
    {
        public SollaTroAuthorizationChoice(App app)
            : base(app)
        {
        }
    }
}
