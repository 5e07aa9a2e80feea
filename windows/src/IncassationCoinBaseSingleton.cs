using System;
using System.Collections.Generic;
using System.IO;
using pelranix;
using System.Xml.Serialization;
using ClientServer;

namespace windows
{
    [Serializable]
	public class IncassationCoinBaseSingleton
	{
		#region Поля
		/// <summary>
		/// Данный файл содержит совокупность инкассаций терминала,
		/// сериализованных "Бинарной сериализацией".
		/// </summary>
		protected readonly string path = Environment.CurrentDirectory + "/db/IncassationsCoin.dat";
		

        /// <summary>
        /// Устаревшее событие изменения данных инкассации. Не генерируется.
        /// </summary>
        [Obsolete]
		public event Action onChangeMoney;
        /// <summary>
        /// Устаревшее событие изменения не зарегистрированных инкассаций. Не генерируется.
        /// </summary>
        [Obsolete]
        public event Action onChangeUnregisteredCount;
        /// <summary>
        /// Генерируется по факту изменения данных не зарегистрированных инкассаций.
        /// </summary>
        [field: NonSerialized]
        public event Action onChangeUnregisteredCount2;
        /// <summary>
        /// Генерируется по факту изменения данных инкассации.
        /// </summary>
        [field: NonSerialized]
        public event Action onChangeMoney2;

        /// <summary>Текущая инкассация</summary>
		private IncassationCoin		_CurrentInc;
		/// <summary>История инкассаций</summary>
		private List<IncassationCoin>	_Incassations;

		/// <summary>Первая подпись - защита от подмены файла истории инкассаций</summary>
		private string _Sign1;
		/// <summary>Вторая подпись - защита истории инкассация</summary>
		private string _Sign2;
		/// <summary>Третья подпись - защита за сет инкассаций</summary>
		private List<string> _Sign3array;

		/// <summary>Ключ, на котором базируются подписи инкассаций</summary>
		private string _key;
		/// <summary>Текущий номер терминала, на котором запущена программа</summary>
		[NonSerialized]
		private long _terminal_id;
		
		private Country _currentCoutry;

		[NonSerialized]
		private bool _IsReadFromFile;
		#endregion
		#region Методы

		/// <summary>
		/// Конструктор, приватный. Вынесен специально для Десериализации!
		/// </summary>
		/// <param name="terminal_id">Текущий номер терминала</param>
		private IncassationCoinBaseSingleton(long terminal_id)
		{
			_Incassations = new List<IncassationCoin>();
			_Sign3array = new List<string>();
			_IsReadFromFile = false;

			_terminal_id = terminal_id;
		}

        /// <summary>
        /// Возвращает текущую незаконченную инкассацию (Только чтение)
        /// </summary>
        public IncassationCoin CurrentIncassation
        {
            get { return _CurrentInc; }
            protected set { _CurrentInc = value; }
        }

        /// <summary>
        /// История инкассаций (Только чтение)
        /// </summary>
        public List<IncassationCoin> Incassations
        {
            get { return _Incassations; }
            protected set { _Incassations = value; }
        }

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="key">Код, по которому формируются подписи. (Обычно номер терминала)</param>
		/// <param name="terminal_id">Текущий номер терминала</param>
		/// <param name="county">Текущая страна</param>
        public IncassationCoinBaseSingleton(string key, long terminal_id, Country county)
		{
            if (File.Exists(path) == true)
            {
				IncassationCoinBaseSingleton inc_history = IncassationCoinBaseSingleton.Deserialize(path, terminal_id);

				if (inc_history != null)
				{
					_CurrentInc = inc_history._CurrentInc;
					_Incassations = inc_history._Incassations;
					_Sign1 = inc_history._Sign1;
					_Sign2 = inc_history._Sign2;
					_Sign3array = inc_history._Sign3array;
					_key = inc_history._key;
					_IsReadFromFile = true;

					return;
				}
				else
				{
					/// Допустим у нас нарушение целостности файла.
					/// Зачем его сохранять, даже если он битый?
					/// Пусть будет новый


                    RenameDBFile();

				}
            }
			
			_terminal_id = terminal_id;
			_currentCoutry = county;
			_CurrentInc = new IncassationCoin(key, county);
            _Incassations = new List<IncassationCoin>();

			_key = key;
			_Sign1 = GetSign1();
			_Sign2 = GetSign2();
			_Sign3array = new List<string>();
			_Sign3array.Add(_CurrentInc.Sign);

			UpdateSign3forCurrentInc();

			_IsReadFromFile = false;
		}

        protected void RenameDBFile()
        {
            try
            {
                if (File.Exists(path))
                    File.Move(path, Environment.CurrentDirectory + "\\db\\IncassationsCoin" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".dat");
            }
            catch
            {
                throw new Exception("Не удается переместить файл IncassationsCoin.dat");
            }
        }

		protected static IncassationCoinBaseSingleton Deserialize(string filename, long terminal_id)
		{
			IncassationCoinBaseSingleton inc_hist = new IncassationCoinBaseSingleton(terminal_id);
			
			System.IO.Stream stream = System.IO.Stream.Null;

			bool throw_exception = false;

			try
			{
				System.Runtime.Serialization.Formatters.Binary.
					 BinaryFormatter br = new System.Runtime.Serialization.
					 Formatters.Binary.BinaryFormatter();
				br.Binder = new IncassationBinder();
				//Чтение из файла
				stream = File.OpenRead(filename);

				inc_hist = (IncassationCoinBaseSingleton)br.Deserialize(stream);
				inc_hist._terminal_id = terminal_id;
			}
			catch
			{
                throw new Exception("Ошибка при попытке прочесть файл инкассаций. Вероятно, повреждена структура файла.");
			}
			finally
			{
				if (stream != null && stream != System.IO.Stream.Null)
					stream.Close();
			}

			//не совпадает SERIAL!
			if (inc_hist.GetSign1() != inc_hist._Sign1)
			{
				throw new Exception("Обнаружена подмена файла инкассаций. Несоответствие номера терминала.");
			}

			if (inc_hist.GetSign2() != inc_hist._Sign2)
			{
				throw new Exception("Обнаружены повреждения файла инкассаций. Несовпадение суммы подписей.");
			}

			if (inc_hist.CheckSign3() != true)
			{
				throw new Exception("Обнаружены повреждения файла инкассаций. Несовпадения отдельных подписей.");

			}

			if (throw_exception == true) return null;

			return inc_hist;
		}

		/// <summary>
		/// Сериализация
		/// </summary>
		protected void Serialize()
		{
			System.IO.Stream stream = null;
			try
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter br = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                
				stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, FileShare.None);
				br.Serialize(stream, this);
				stream.Close();
				
			}
            catch(Exception ex)
            {
                Logs.AddToProgrammerLog("IncassationCoin Serialize exception: " + ex.Message);
                throw new Exception("Не удалось сохранить файл инкассаций.");
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }

		/// <summary>
		/// Добавление текущей инкассации в историю.
		/// Вызывается при снятии инкассации в технологии меню.
		/// Создает новую текущую инкассацию.
		/// </summary>
		/// <param name="currentCountry">Текущая страна</param>
		public void AddCurrentIncassationToHistory(ClientServer.Country currentCountry)
		{
			if (_CurrentInc.TotalSumm == 0)
			{
				throw new Exception("Попытка инкассировать пустой терминал.");
			}

			_Incassations.Add(_CurrentInc);
			_CurrentInc.MakeIncassation();
			//создаем новую инкассацию
			_CurrentInc = new IncassationCoin(_key, currentCountry);

			UpdateSign3();  //обязательно после добавления текущей инкассации в историю
			UpdateSign2();

			Serialize();

            if (onChangeUnregisteredCount2 != null)
                onChangeUnregisteredCount2();
		}

		/// <summary>
		/// Получить инкассации, которые не были зарегестрированны на сервере.
		/// </summary>
		/// <returns>коллекция непрописанных инкассаций</returns>
		public List<IncassationCoin> GetIncassationsForRegistration()
		{
			List<IncassationCoin> list = new List<IncassationCoin>();

            foreach (IncassationCoin inc in _Incassations)
			{
				if (inc.IsRegisteredOnServer == false)
				{
					list.Add(inc);
				}
			}

			return list;
		}

		/// <summary>
		/// Количество нерегистрированных инкассаций
		/// </summary>
		public int CountUnregistered
		{
			get { return GetIncassationsForRegistration().Count; }
		}

		/// <summary>
		/// Отметить инкассацию с данной датой как зарегистрированную
		/// </summary>
		/// <param name="time">время инкасации</param>
		public void MarkAsRegistered(DateTime time)
		{
            foreach (IncassationCoin i in _Incassations)
			{
				if (i.IsCurrent == false && i.IncassationDate == time)
				{
					i.IsRegisteredOnServer = true;

					break;
				}
			}

			UpdateSign3();
			UpdateSign2();
			Serialize();

            if (onChangeUnregisteredCount2 != null)
                onChangeUnregisteredCount2();
		}

        /// <summary>
        /// Добавление монет к текущей инкассации
        /// </summary>
        /// <param name="nominal">Номинал монет</param>
        public void AddCoinToCurrnentIncassation(long nominal)
		{
			_CurrentInc.AddCoinToIncassation(nominal);

			UpdateSign3forCurrentInc();
			UpdateSign2();
			Serialize();

            if (onChangeMoney2 != null)
                onChangeMoney2();
		}

		/// <summary>
		/// Свойство показывает, что данный объект был десериализован с файла инкассаций.
		/// </summary>
		public bool IsReadFromFile
		{
			get
			{
				return _IsReadFromFile;
			}
		}

		/// <summary>
		/// Просто удалить инкассацию
		/// </summary>
		public void DeleteIncassation()
		{
			File.Delete(this.path);
		}

		/// <summary>
		/// sign1
		/// </summary>
		/// <returns></returns>
		private string GetSign1()
		{
			string signature = ClientServer.Security.Get_MD5(_key + _terminal_id.ToString());

			return signature;
		}

		/// <summary>
		/// sign2
		/// </summary>
		/// <returns></returns>
		private string GetSign2()
		{
			string signature = _CurrentInc.Sign;

            foreach (IncassationCoin inc in _Incassations)
			{
				signature += " " + inc.Sign;
			}

			return ClientServer.Security.Get_MD5(signature);
		}

		/// <summary>
		/// sign3
		/// </summary>
		/// <returns></returns>
		private bool CheckSign3()
		{
			if (_Sign3array.Count != _Incassations.Count + 1) return false;

			for (int i = 0; i < _Incassations.Count; i++)
			{
				if (_Sign3array[i] != _Incassations[i].Sign) return false;
			}

			if (_Sign3array[_Incassations.Count] != _CurrentInc.Sign) return false;

			return true;
		}

		/// <summary>
		/// Метод обновляет только последнюю подпись, ответственную за текущую инкассацию
		/// </summary>
		private void UpdateSign3forCurrentInc()
		{
			//актуализация
            if (_Sign3array.Count - 1 == Incassations.Count) //инкассация была уже совершена
			{
				_Sign3array[_Sign3array.Count - 1] = _CurrentInc.Sign;
			}
			else //инкассаций пока не было
			{
				_Sign3array.Add(_CurrentInc.Sign);
			}
		}

		/// <summary>
		/// Метод полностью обновляет сет подписей sign3
		/// </summary>
		private void UpdateSign3()
		{
			_Sign3array.Clear();
            foreach (IncassationCoin inc in _Incassations)
			{
				_Sign3array.Add(inc.Sign);
			}

			_Sign3array.Add(_CurrentInc.Sign);
		}

		private void UpdateSign2()
		{
            _Sign2 = GetSign2();
		}

		/// <summary>
		/// Проверка файла с инкассациями
		/// </summary>
		/// <returns></returns>
        public static bool IsIncassationFileExist()
        {
            return File.Exists(Environment.CurrentDirectory + "/db/IncassationsCoin.dat");
        }

        #endregion
    }
}
