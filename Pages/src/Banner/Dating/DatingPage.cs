namespace Pages.Banner.Dating
{
    /// <summary>Шаг сценария знакомств, на который возвращается пользователь</summary>
    public enum DatingPage
    {
        MainPage,
        EnterDataAboutMeState,
        EnterNameAboutMeState,
        EnterDataAboutFriendState,
        EnterPhoneNumber,
        ConfirmPage,
        EnterSummState,
        PayPage,
        PrePayment,
        Result,
        Result1Page,
        Result2Page,
        Main,
        MyData,
        MyName,
        EnemyData,
        Phone,
        Confirm,
        EnterSumm
    }
}
