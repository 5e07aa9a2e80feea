using System;
namespace ClientServer
{
    /// <summary>
    /// Process-wide mutable settings. The static constructor starts ButtonType as MobileSng before
    /// first use.
    /// </summary>
    public static class IntegratorGlobalSettings
    {
		static IntegratorGlobalSettings()
		{
			ButtonType = ThirdButtonType.MobileSng;
		}
		public static ThirdButtonType ButtonType { get; set; }
        /// <summary>
        /// Я добавил, что бы с клиентской части поменять тип кнопки и потом почистить
        /// </summary>
        public static bool ThirdButtonIsChanged { get; set; }
        public static String staticProviderID { get; set; }
    }
}
