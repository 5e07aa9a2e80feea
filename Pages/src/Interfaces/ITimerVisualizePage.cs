namespace Pages
{
    /// <summary>Страница, на которой виден таймер ожидания</summary>
    public interface ITimerVisualizePage
    {
    }
}
