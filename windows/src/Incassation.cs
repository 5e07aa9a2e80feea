/*
 * Keeps a serializable tally of collected banknotes and coins as two parallel arrays, face values
 * and counts, chosen by country in the constructor, and derives item totals, sums, a text summary
 * and an MD5 signature from them. While the record is current, AddMoneyToIncassation adds one item
 * per call. MakeIncassation then closes the record and stamps the time, and only after that can
 * IncassationDate be read. Sign hashes the id, the ToString text and the key, so anything that
 * changes the summary also changes the signature.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ClientServer;


namespace windows
{
	[Serializable]
	public class	Incassation
	{

		public	Incassation(string key, Country county)
		{
			_Id = Guid.NewGuid();            
            
            // Заполняем весь массив номиналов и количества
            if (county == Country.ARMENIA)
            {
                // Positions 0 to 6 hold 5 to 5000, matching the Count5 to Count5000 properties.
                // Coins 1 and 2 follow at 7 and 8, and 200 and 2000 at 9 and 10.
                _nominals = new long[] { 5, 10, 50, 100, 500, 1000, 5000, 1, 2, 200, 2000 };
                _money = new long[11];
                for (int i = 0; i < 11; ++i) _money[i] = 0;
            }
            if (county == Country.KAZAHSTAN)
            {
                // The Count properties address slots by position, so here slot 0, read through
                // Count5, holds the count of the 200 value.
                _nominals = new long[] { 200, 500, 1000, 2000, 5000, 10000};
                _money = new long[6];
                for (int i = 0; i < 6; ++i) _money[i] = 0;
            }
            if (county == Country.MOLDOVA)
            {
                _nominals = new long[] { 1, 5, 10, 20, 50, 100 };
                _money = new long[6];
                for (int i = 0; i < 6; ++i) _money[i] = 0;
            }

			_isCurrent = true;
			_isSrvrRegistered = false;

			_key = key;
			_XMLData = "";
		}


		//--------------------------
		// Свойства
		//--------------------------

        public long Count5
		{
			get { return _money[0];	}
			protected set{ _money[0] = value; }
		}

		public long Count10
		{
			get { return _money[1]; }
			protected set { _money[1] = value; }
		}

		public long Count50
		{
			get { return _money[2]; }
			protected set { _money[2] = value; }
		}

		public long Count100
		{
			get { return _money[3]; }
			protected set { _money[3] = value; }
		}

		public long Count500
		{
			get { return _money[4]; }
			protected set { _money[4] = value; }
		}

		public long Count1000
		{
			get { return _money[5]; }
			protected set { _money[5] = value; }
		}

		public long Count5000
		{
			// Six-slot arrays, as for Kazakhstan and Moldova, have no index 6, so the getter
			// returns 0 instead of reading past the end.
			get { if (_money.Length > 6) return _money[6]; else return 0; }
			protected set { _money[6] = value; }
		}

        public long Count1
        {
            get { if (_money.Length > 7) return _money[7]; else return 0; }
            // The array grows from exactly 7 slots to 9, so that indexes 7 and 8 exist for the two
            // coin values; any other length is left unchanged.
            protected set
            {
                // Доопределяем массив размером на 2 - для монет
                if(_money.Length == 7)
                    Array.Resize(ref _money, _money.Length + 2);

                _money[7] = value;
            }
        }

        public long Count2
        {
            get { if (_money.Length > 8) return _money[8]; else return 0; }
            protected set
            {
                // Доопределяем массив размером на 2 - для монет
                if (_money.Length == 7)
                    Array.Resize(ref _money, _money.Length + 2);

                _money[8] = value;
            }
        }

        public long Count200
        {
            get { if (_money.Length > 9) return _money[9]; else return 0; }
            protected set{_money[9] = value;}
        }

        public long Count2000
        {
            get { if (_money.Length > 10) return _money[10]; else return 0; }
            protected set { _money[10] = value; }
        }

		public long TotalCount
		{
			get
			{
				long res = 0;

				// Adds the counts themselves, giving the number of items rather than their value.
				for (int i = 0; i < _money.Length; ++i)
					res += _money[i];
				return res;
			}
		}


		public long TotalSumm
		{
			get
			{
				long res = 0;

                // Multiplies each count by the face value at the same index. For example, 3 items
                // of 500 and 2 of 1000 give 3500. This needs _nominals to be at least as long as
                // _money.
                for (int i = 0; i < _money.Length; ++i)
                    res += _money[i] * _nominals[i];
				return res;
			}			
		}

		public DateTime IncassationDate
		{
			get
			{
				// The date is set by MakeIncassation, which also clears IsCurrent, so reading it
				// while the record is current throws.
				if(!IsCurrent)
					return _dtime;
				else
					throw	new		Exception("Обращение к неинициализированному значению. Ищем ошибку в классе Incassations.");
			}

			protected set
			{
				_dtime = value;	
			}
			 
		}

		protected string EncryptedKey
		{
			get
			{	return _key;
			}
		}

		public bool		IsCurrent
		{
			get
			{	return _isCurrent;
			}

			protected set
			{
				_isCurrent = value;
			}
		}

		public bool IsRegisteredOnServer
		{
			get { return _isSrvrRegistered; }
			set { _isSrvrRegistered = value; }
		}

		public string	XMLData
		{
			get { return _XMLData; }
			protected set
			{
				_XMLData = value;
			}
		}



		//--------------------------
		// Методы
		//--------------------------

		public override string ToString()
		{
            // Доопределяем массив размером на 2 - для монет
            if (_nominals.Length == 7)
            {
                // Widens a 7-slot value array with 1 and 2, keeping it aligned with a count array
                // already widened elsewhere. This changes the object's state as a side effect of
                // building the text.
                Array.Resize(ref _nominals, _nominals.Length + 2);
                _nominals[7] = 1;
                _nominals[8] = 2;
            }

			string	info = "";
			int i;

			for (i = 0; i < _money.Length; ++i)
				info += _money[i].ToString() + "x" + _nominals[i].ToString() + ", ";

			info += "Total: " + TotalSumm + ". Incassation is ";
				
			if(IsCurrent)
			{
				info += "current. ";
			}
			else
			{
				if(_isSrvrRegistered)
					info += "archived and registered. ";
				else
					info += "archived but unregistered. ";
				info += "Date is " + _dtime.ToString() + ".";
			}

			return info;
		}


		public string Sign
		{
			get
			{
				string data = ToString();

				// The summary includes the registration status, so setting IsRegisteredOnServer
				// changes the signature.
				string signal = Security.Get_MD5(_Id.ToString() + data + _key);
				return signal;
			}
		}

		public void MakeIncassation()
		{
			// Leaves the counts untouched and only marks the record as archived and timestamped.
			_isCurrent = false;
			_dtime = DateTime.Now;
		}

		public void AddMoneyToIncassation(long arg_nominal)
		{
			int i = -1;

            // Доопределяем массив размером на 2 - для монет
            if (_money.Length == 7)
                Array.Resize(ref _money, _money.Length + 2);

			// The scan keeps the last matching index. A value not in the table leaves i at -1, so
			// the method throws and no count changes.
			for(int j = 0; j < _money.Length; ++j)
			{
				if (arg_nominal == _nominals[j])
					i = j;
			}

            // Если номинал не внесен - кидаем эксепшн
			if (i == -1)
				throw	new		Exception("Попытка внести в инкассацию купюру номиналом в " + arg_nominal.ToString() + " рублей.");

			_money[i] ++;
		}



		//--------------------------
		// Данные
		//--------------------------
		private	Guid						_Id;
		
		/// <summary>
		/// The two arrays are parallel: _money[i] counts items of face value _nominals[i].
		/// </summary>
		private long[]					    _nominals;
		private	long[]					_money;

		private	bool						_isCurrent;
		private	bool						_isSrvrRegistered;

		private	DateTime					_dtime;
		private	string						_key;
		private	string						_XMLData;    
	}
}
