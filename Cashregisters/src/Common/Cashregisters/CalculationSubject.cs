namespace Common.Cashregisters
{
	/// <summary>
	/// One item of a receipt as passed to the register.
	/// </summary>
	public class CalculationSubject
	{
		/// <summary>
		/// Наименование предмета расчета.
		/// Обязательный параметр, строка до 128 символов
		/// </summary>
		public string SubjectName { get; set; }
		/// <summary>
		/// Если продаем не услугу, то оставляем пустым
		/// Телефон поставщика (продавца). Формат: "+7XXXXXXXXXX"
		/// </summary>
		public string ProviderPhone { get; set; }
		/// <summary>
		/// Скидка/наценка
		/// </summary>
		public double Sum { get; set; }
		/// <summary>
		/// Агентская премия
		/// </summary>
		public bool IsAgentAward { get; set; }
		/// <summary>
		/// Ставка НДС для предмета расчета
		/// </summary>
		public int NdsRate { get; set; }
	}
}
