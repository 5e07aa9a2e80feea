/*
 * Keeps a terminal's current incassation and the history of closed ones, and saves both to
 * db/Incassations.dat with BinaryFormatter along with three integrity signatures. The public
 * constructor loads and verifies the file through Deserialize and copies its fields, or starts
 * fresh with a new current incassation. Each changing method (adding money, closing the current
 * incassation, marking one as registered) first refreshes the Sign3 list, then Sign2, then
 * rewrites the whole file, and then raises the matching "2" event. IncassationBinder limits which
 * types may be read back from the file.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using ClientServer;
using pelranix;


namespace windows
{
	[Serializable]
	public class IncassationBaseSingleton
	{
		[Obsolete]
		public event	Action		onChangeMoney;
		[Obsolete]
		public event	Action		onChangeUnregisteredCount;
        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of the file, so after loading
        /// the events have no handlers until someone subscribes again.
        /// </summary>
        [field: NonSerialized]
		public event Action onChangeUnregisteredCount2;
        [field: NonSerialized]
		public event Action onChangeMoney2;

        

		private Incassation                   _CurrentInc;
        private List<Incassation>				_Incassations;
		private string						_Sign1;
		private string						_Sign2;
		private List<string>					_Sign3array;

		private string						_key;
        private          Country              _currentCoutry;

        /// <summary>
        /// Neither flag is stored in the file: the terminal id always comes from the caller and
        /// feeds Sign1, so a file copied from another terminal fails the Sign1 check.
        /// </summary>
        [NonSerialized]
        private bool                          _IsReadFromFile;
        [NonSerialized]
        private long                          _terminal_id;


		public	Incassation CurrentIncassation
		{
			get { return _CurrentInc; }
			protected set
			{
				_CurrentInc = value;				
			}
		}


        public List<Incassation> Incassations
		{
            get { return _Incassations; }
            protected set
			{
                _Incassations = value;
			}
		}


		private string GetSign1()
		{
			// Sign1 depends only on the key and the terminal id; key "k" with terminal 42 hashes
			// the string "k42".
			string sign = Security.Get_MD5(_key + _terminal_id.ToString());
			return sign;
		}


		private string GetSign2()
		{
			// Signatures are joined with spaces, the current one first and then the history in
			// list order; for current A and history B, C the hashed string is "A B C", so a change
			// in any sign or in the order changes Sign2.
			string sign = _CurrentInc.Sign;

			foreach(Incassation item in _Incassations)
				sign += " " + item.Sign;

			return	Security.Get_MD5(sign);
		}

		private bool CheckSign3()
		{
			// Sign3 layout is the history signs by index followed by the current sign in the last
			// slot, so a valid list has exactly one more entry than the history.
			if(_Sign3array.Count != _Incassations.Count + 1)
				return false;
			int i;

			for(i = 0; i < _Incassations.Count; ++i)
			{
				if(_Sign3array[i] != _Incassations[i].Sign)
					return false;
			}

			if(_Sign3array[_Incassations.Count] != _CurrentInc.Sign)
				return false;

			return	true;        
		}

		private void UpdateSign3forCurrentInc()
		{
			//Если его подпись уже была записана
			if (_Sign3array.Count - 1 == Incassations.Count)
			{
				_Sign3array[_Sign3array.Count - 1] = _CurrentInc.Sign;
			}
			else
			{
				_Sign3array.Add(_CurrentInc.Sign);
			}
		}

		private void UpdateSign3()
		{
			// Формируем список подписей для хэша
			_Sign3array.Clear();
			foreach(Incassation item in _Incassations)
				_Sign3array.Add(item.Sign);

			// И добавляем подпись для текущей инкассации
			_Sign3array.Add(_CurrentInc.Sign);
			
		}

		private void UpdateSign2()
		{
			_Sign2 = GetSign2();
		}

		protected readonly string path = Environment.CurrentDirectory + "/db/Incassations.dat";

		private IncassationBaseSingleton(long terminal_id) 
		{ 
            _Incassations = new List<Incassation>();
			_Sign3array = new List<string>();
            _IsReadFromFile = false;
            _terminal_id = terminal_id;
		}


		public IncassationBaseSingleton(string key, long terminal_id, Country county)
		{
			if (File.Exists(path))
			{
				// Deserialize throws on read errors and signature mismatches, so those exceptions
				// leave the constructor without reaching RenameDBFile.
				IncassationBaseSingleton bufIncassation = Deserialize(path, terminal_id);
				if(bufIncassation != null)
				{
                    _CurrentInc = bufIncassation._CurrentInc;
                    _Incassations = bufIncassation._Incassations;
					_Sign1 = bufIncassation._Sign1;
					_Sign2 = bufIncassation._Sign2;
					_Sign3array = bufIncassation._Sign3array;
					_key = bufIncassation._key;
                    _IsReadFromFile = true;
					return;
				}
				else
				{
					RenameDBFile();
				}
			}

            // Order matters here: _key and _terminal_id must be set before GetSign1, and
            // _CurrentInc before GetSign2, which reads _CurrentInc.Sign.
            _terminal_id = terminal_id;
		    _currentCoutry = county;
			_CurrentInc = new Incassation(key, county);
            _Incassations = new List<Incassation>();
			_key = key;
			_Sign1 = GetSign1();
			_Sign2 = GetSign2();
			_Sign3array = new List<string> ();
			_Sign3array.Add (CurrentIncassation.Sign);
            UpdateSign3forCurrentInc();
            _IsReadFromFile = false;
		}

		protected	void			RenameDBFile()
		{
			try
			{
				if (File.Exists(path))
				{
					File.Move(path, Environment.CurrentDirectory + "\\db\\Incassations" +
						DateTime.Now.ToString() + ".dat");
				}
			}
			catch
			{
				// Any failure of the move is replaced by this generic exception, and the original
				// error is not kept.
				throw new Exception("Не удается переместить файл Incassations.dat");
			}
		}

		protected	static	IncassationBaseSingleton		Deserialize(string filename, long terminal_id)
		{
            IncassationBaseSingleton Incassation = new IncassationBaseSingleton(terminal_id);
            System.IO.Stream stream = System.IO.Stream.Null;
            bool errorFlag = false;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new IncassationBinder();
                stream = File.OpenRead(filename);
			    Incassation = (IncassationBaseSingleton)formatter.Deserialize(stream);
                // Deserialization does not run constructors, so the NonSerialized terminal id is
                // default until it is set here, before the signatures are recomputed.
                Incassation._terminal_id = terminal_id;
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
			// проверка терминала (перемещение файла)
			string Sign1 = Incassation.GetSign1();
			// Checks run in the order terminal (Sign1), combined hash (Sign2), then individual
			// signs (Sign3), and the first mismatch throws.
			if(Sign1 != Incassation._Sign1)
			{
				throw new Exception("Обнаружена подмена файла инкассаций. Несоответствие номера терминала.");
			}

			// проверка подписей отдельных инкассаций (подмена записи о файле инкассации без подмены файла)
			if(Incassation.GetSign2() != Incassation._Sign2)
			{
				throw new Exception("Обнаружены повреждения файла инкассаций. Несовпадение суммы подписей.");
			}

			// проверка всех подписей для определения несовпадений в отдельных инкассациях
			if(!Incassation.CheckSign3())
			{
				throw new Exception("Обнаружены повреждения файла инкассаций. Несовпадения отдельных подписей.");
			}
            if (!errorFlag)
                return Incassation;
            return null;
		}



		protected	void Serialize()
		{
			System.IO.Stream stream = null;
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				stream = new FileStream( 
					path, FileMode.Create, FileAccess.Write, FileShare.None);
				// The whole object is written, stored signatures included, and FileMode.Create
				// truncates the old file. Callers refresh the signatures before this call so the
				// file passes its own checks on the next load.
				formatter.Serialize(stream, this);
				stream.Close();
			}
			catch(Exception a)
			{
                Logs.AddToProgrammerLog("Incassation Serialize exception: " + a.Message);
                throw new Exception("Не удалось сохранить файл инкассаций.");
			}
			finally
			{
				if (stream != null)
					stream.Dispose();
			}
		}





		/// <summary>
		/// Добавить текущую инкассацию в историю
		/// </summary>
		public void AddCurrentIncassationToHistory(Country currentCountry)
		{
			if(_CurrentInc.TotalSumm == 0)
				throw new	Exception("Попытка инкассировать пустой терминал.");


			// The history grows before a new current incassation is created, so the full Sign3
			// rebuild below sees both. Sign2 has to follow Sign3, and the save comes last.
			_Incassations.Add(_CurrentInc);
			_CurrentInc.MakeIncassation();
			_CurrentInc = new Incassation(_key, currentCountry);
		
            UpdateSign3();
			UpdateSign2();
			Serialize();

			if(onChangeUnregisteredCount2 != null)
				onChangeUnregisteredCount2();
		}




		/// <summary>
		/// Метод для выяснения информации о том, есть ли
		/// не зарегистрированные на сервере инкассации.
		/// Если нет - возвращает пустой список
		/// </summary>
		public List<Incassation>	GetIncassationsForRegistration()
		{

            List<Incassation> list = new List<Incassation>();
			foreach(Incassation item in _Incassations)
			{
				if(!item.IsRegisteredOnServer)
					list.Add(item);
			}
			return list;
		}

		public int CountUnregistered
		{
			// The history is scanned again on every read.
			get {return GetIncassationsForRegistration().Count;}
		}

		/// <summary>
		/// Помечает на локальном компьютере соответствующую
		/// инкассацию меткой, что она сохранена на сервере
		/// </summary>
		/// <param name="time">Время создания инкассации</param>
		public void MarkAsRegistered(DateTime time)
		{
			foreach(Incassation item in _Incassations)
			{
				// Only the first non-current entry with exactly this date is marked. If none
				// matches, the signatures are still recomputed, the file is rewritten and the
				// event is raised.
				if(!item.IsCurrent && item.IncassationDate == time)
				{
					item.IsRegisteredOnServer = true;
					break;
				}
			}

            UpdateSign3();
			UpdateSign2();
			Serialize();
            
			if(onChangeUnregisteredCount2 != null)
				onChangeUnregisteredCount2();
		}

		public void AddMoneyToCurrnentIncassation(long nominal)
		{
			_CurrentInc.AddMoneyToIncassation(nominal);
			// Only the current incassation changed, so only the last Sign3 slot needs updating.
			UpdateSign3forCurrentInc();
			UpdateSign2();
			Serialize();

			if(onChangeMoney2 != null)
				onChangeMoney2();
		}

		public bool IsReadFromFile
		{
			get { return _IsReadFromFile; }
		}

        public void DeleteIncassation()
        {
            // Only the file is removed; the in-memory history and signatures stay as they are.
            File.Delete(path);
        }

        public static bool IsIncassationFileExist()
        {
            // Builds the same path as the path field, since that instance field is not available
            // in a static method.
            return File.Exists(Environment.CurrentDirectory + "/db/Incassations.dat");
        }
    }

	/// <summary>
	/// Допускает при чтении файлов инкассаций (купюр и монет) только типы, из которых они состоят
	/// </summary>
	internal sealed class IncassationBinder : SerializationBinder
	{
		private static readonly Type[] AllowedTypes = { typeof(IncassationBaseSingleton), typeof(Incassation), typeof(List<Incassation>),
			typeof(IncassationCoinBaseSingleton), typeof(IncassationCoin), typeof(List<IncassationCoin>), typeof(List<string>), typeof(Country), typeof(Guid) };

		/// <summary>
		/// Имя типа сравнивается без версий сборок; любой другой тип останавливает чтение
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The assembly name is cut to its simple name, so "mscorlib, Version=..." becomes
			// "mscorlib". The type names are compared only up to their first comma.
			string name = assemblyName == null ? string.Empty : assemblyName.Split(',')[0].Trim();
			foreach (Type type in AllowedTypes)
			{
				if (type.Assembly.GetName().Name == name && type.FullName.Split(',')[0] == (typeName ?? string.Empty).Split(',')[0])
					return type;
			}
			throw new SerializationException("Type is not allowed: " + typeName);
		}
	}
}
