namespace Pages
{
    /// <summary>Страница номера с заранее заданным номером</summary>
    public interface IEnterNumberIndividualPage : IEnterNumberPage
    {
        void SetNumber(string number);
    }
}
