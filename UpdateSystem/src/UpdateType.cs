namespace UpdateSystem
{
    /// <summary>
    /// Вид запуска обновления.
    /// </summary>
    public enum UpdateType
    {
        Commit,
        Update,
        Request,
        InitialStart
    }
}
