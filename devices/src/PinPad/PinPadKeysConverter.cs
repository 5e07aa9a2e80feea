namespace devices.PinPad
{
	/// <summary>
	/// Класс для преобразования возможных значений кодов нажатых клавиш с клавиатуры
	/// </summary>
	public static class PinPadKeysConverter
	{
		/// <summary>
		/// Получение представления ктонкретного устройства HID для принятого кода из перечня возможных кодов
		/// </summary>
		/// <param name="key">Код клавиши</param>
		/// <returns>Представление конкретной клавиши PinPad</returns>
		public static PinPadKeys GetKey(int key)
		{
			// The comments name the physical keys; the big keys map to Btn_1 through Btn_8 in
			// column order, not by label (big_4 becomes Btn_2).
			switch (key)
			{
				case 0x48: // 0x48 - big_1
					return PinPadKeys.Btn_1;
				case 0x46: // 0x46 - big_4
					return PinPadKeys.Btn_2;
				case 0x44: // 0x44 - big_7
					return PinPadKeys.Btn_3;
				case 0x42: // 0x42 - big_c
					return PinPadKeys.Btn_4;
				case 0x47: // 0x47 - big_2
					return PinPadKeys.Btn_5;
				case 0x45: // 0x45 - big_5
					return PinPadKeys.Btn_6;
				case 0x43: // 0x43 - big_8
					return PinPadKeys.Btn_7;
				case 0x41: // 0x41 - big_0;
					return PinPadKeys.Btn_8;
				case 0x31: // 0x31 - small_1
					return PinPadKeys.Digit_1;
				case 0x32: // 0x32 - small_2
					return PinPadKeys.Digit_2;
				case 0x33: // 0x33 - small_3
					return PinPadKeys.Digit_3;
				case 0x34: // 0x34 - small_4
					return PinPadKeys.Digit_4;
				case 0x35: // 0x35 - small_5
					return PinPadKeys.Digit_5;
				case 0x36: // 0x36 - small_6
					return PinPadKeys.Digit_6;
				case 0x37: // 0x37 - small_7
					return PinPadKeys.Digit_7;
				case 0x38: // 0x38 - small_8
					return PinPadKeys.Digit_8;
				case 0x39: // 0x39 - small_9
					return PinPadKeys.Digit_9;
				case 0x30: // 0x30 - small_0
					return PinPadKeys.Digit_0;
				case 0x2A: // 0x2A - *
					return PinPadKeys.Btn_Star;
				case 0x23: // 0x23 - #
					return PinPadKeys.Btn_Charp;
				// Escape is Cancel, backspace is Correct and carriage return is Enter.
				case 0x1B: // 0x1B - c
					return PinPadKeys.Btn_Cancel;
				case 0x08: // 0x08 - arrow
					return PinPadKeys.Btn_Correct;
				case 0x2E: // 0x2E - .
					return PinPadKeys.Btn_Empty;
				case 0x0D: // 0x0D - enter
					return PinPadKeys.Btn_Enter;
				default:
					return PinPadKeys.Unknown;
			}
		}

		/// <summary>
		/// Получение представления ктонкретного устройства HID для принятого кода из перечня возможных кодов
		/// </summary>
		/// <param name="key">Код клавиши</param>
		/// <returns>Представление конкретной клавиши PinPad</returns>
		public static PinPadKeys GetKey2(int key)
		{
			// A second code set for another keypad layout. Here 0x23 is small_1, while in GetKey
			// it is '#'. Use the decoder that matches the device.
			switch (key)
			{
				case 0x33:
					return PinPadKeys.Btn_1;
				case 0x31:
					return PinPadKeys.Btn_2;
				case 0x2f:
					return PinPadKeys.Btn_3;
				case 0x2d:
					return PinPadKeys.Btn_4;
				case 0x32:
					return PinPadKeys.Btn_5;
				case 0x30:
					return PinPadKeys.Btn_6;
				case 0x2e:
					return PinPadKeys.Btn_7;
				case 0x2c:
					return PinPadKeys.Btn_8;
				case 0x23: // 0x23 - small_1
					return PinPadKeys.Digit_1;
				case 0x24: // 0x24 - small_2
					return PinPadKeys.Digit_2;
				case 0x25: // 0x25 - small_3
					return PinPadKeys.Digit_3;
				case 0x26: // 0x26 - small_4
					return PinPadKeys.Digit_4;
				case 0x27: // 0x27 - small_5
					return PinPadKeys.Digit_5;
				case 0x28: // 0x28 - small_6
					return PinPadKeys.Digit_6;
				case 0x29: // 0x29 - small_7
					return PinPadKeys.Digit_7;
				case 0x2a: // 0x2A - small_8
					return PinPadKeys.Digit_8;
				case 0x2b: // 0x2B - small_9
					return PinPadKeys.Digit_9;
				case 0x22: // 0x22 - small_0
					return PinPadKeys.Digit_0;
				case 0x74: // 0x74 - *
					return PinPadKeys.Btn_Star;
				// In this set 0x0D means Cancel, while in GetKey it means Enter.
				case 0x0d:
					return PinPadKeys.Btn_Cancel;
				case 0x02:
					return PinPadKeys.Btn_Correct;
				case 0x20:
					return PinPadKeys.Btn_Empty;
				case 0x06:
					return PinPadKeys.Btn_Enter;
				default:
					return PinPadKeys.Unknown;
			}
		}


		/// <summary>
		/// Метод преобразования имени кнопки в объект перечисления отображения клавиши
		/// </summary>
		/// <param name="BtnName">Имя кнопки</param>
		/// <returns>Описание кнопки</returns>
		public static PinPadKeys GetKey3(string BtnName)
		{
			// Names must match the enum member names exactly, case included; anything else gives
			// Unknown.
			switch (BtnName)
			{
				case "Digit_0":
					return PinPadKeys.Digit_0;
				case "Digit_1":
					return PinPadKeys.Digit_1;
				case "Digit_2":
					return PinPadKeys.Digit_2;
				case "Digit_3":
					return PinPadKeys.Digit_3;
				case "Digit_4":
					return PinPadKeys.Digit_4;
				case "Digit_5":
					return PinPadKeys.Digit_5;
				case "Digit_6":
					return PinPadKeys.Digit_6;
				case "Digit_7":
					return PinPadKeys.Digit_7;
				case "Digit_8":
					return PinPadKeys.Digit_8;
				case "Digit_9":
					return PinPadKeys.Digit_9;
				case "Btn_Charp":
					return PinPadKeys.Btn_Charp;
				case "Btn_Star":
					return PinPadKeys.Btn_Star;
				case "Btn_Cancel":
					return PinPadKeys.Btn_Cancel;
				case "Btn_Correct":
					return PinPadKeys.Btn_Correct;
				case "Btn_Enter":
					return PinPadKeys.Btn_Enter;
				case "Btn_Empty":
					return PinPadKeys.Btn_Empty;
				case "Btn_1":
					return PinPadKeys.Btn_1;
				case "Btn_2":
					return PinPadKeys.Btn_2;
				case "Btn_3":
					return PinPadKeys.Btn_3;
				case "Btn_4":
					return PinPadKeys.Btn_4;
				case "Btn_5":
					return PinPadKeys.Btn_5;
				case "Btn_6":
					return PinPadKeys.Btn_6;
				case "Btn_7":
					return PinPadKeys.Btn_7;
				case "Btn_8":
					return PinPadKeys.Btn_8;
				default:
					return PinPadKeys.Unknown;
			}
		}
	}
}
