namespace Pages
{
    /// <summary>Страница номера Beeline KZ: интернет или телефон</summary>
    public interface IBeelineInternetPageKZ
    {
        void SetBeelineInetOrPhoneFlag(bool flag);
    }
}
