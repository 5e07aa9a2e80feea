using System;
using System.ComponentModel;

namespace Helpers
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Текст атрибута Description значения перечисления, иначе его имя
		/// </summary>
		public static string GetTypeDescription(this Enum value)
		{
			var field = value.GetType().GetField(value.ToString());
			var attrs = field == null ? new DescriptionAttribute[0] : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
			return attrs.Length > 0 ? attrs[0].Description : value.ToString();
		}
	}
}
