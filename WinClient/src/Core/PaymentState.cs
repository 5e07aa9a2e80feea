namespace WinClient.Core
{
	using System;

	/// <summary>
	/// Представляет состояние платежа
	/// </summary>
	[Serializable]
	public class PaymentState
	{
		/// <summary>
		/// Код состояния
		/// </summary>
		public int Code { get; set; }
		/// <summary>
		/// Описание состояния
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Код результата
		/// </summary>
		public string ResultCode { get; set; }

		/// <summary>
		/// Описание кода результата
		/// </summary>
		public string ResultCodeName { get; set; }

		/// <summary>
		/// Lists all four fields in one line; null strings format as empty.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Code: {0}, Name: {1}, ResultCode: {2}, ResultCodeName: {3}", Code, Name, ResultCode, ResultCodeName);
		}
	}
}
