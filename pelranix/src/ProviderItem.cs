namespace pelranix
{
    /// <summary>Провайдер (услуга) из меню терминала</summary>
    public class ProviderItem
    {
    }
}
