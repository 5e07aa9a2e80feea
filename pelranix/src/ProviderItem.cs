namespace pelranix
{
    /// <summary>Провайдер (услуга) из меню терминала</summary>
    public class ProviderItem : MenuItem
    {
        public decimal MinPaymentSumm { get; set; }
        public decimal MaxPaymentSumm { get; set; }

        /// <summary>Префикс номера (6 символов, "nnnnnn" если не задан)</summary>
        public string PrefixNumber { get; set; }

        public int MinLength { get; set; }
        public int MaxLength { get; set; }

        /// <summary>Провайдер закрыт (запрещён сервером или в профиле)</summary>
        public bool IsBlocked { get; set; }

        /// <summary>Большой платёж делится на несколько (сумма выше максимальной)</summary>
        public bool NeedPaymentSplit { get; set; }

        public string TopText { get; set; }
        public string BottomText { get; set; }

        /// <summary>Блокировка из профиля: снятие запрета сервером её не снимает</summary>
        internal bool BlockedInProfile { get; set; }

        internal ProviderItem(long visualizationId, string label, string serviceId) : base(visualizationId, label)
        {
            Service_Id = serviceId;
        }

        public void SetLabel(string label)
        {
            Label = label;
        }

        public void SetKeyboardType(KeyBoardType keyboard)
        {
            Keyboard = keyboard;
        }
    }
}
