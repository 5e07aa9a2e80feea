namespace Pages
{
    /// <summary>Страница с телефоном службы поддержки</summary>
    public interface ISupportVisualizePage
    {
        void SetCallCenterPhone(string phone);
    }
}
