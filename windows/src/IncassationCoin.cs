/*
 * Counts the coins collected in one incassation, with one counter per coin nominal of the selected
 * country, and renders that tally as text and as a signature. Coins are added by nominal with
 * AddCoinToIncassation. MakeIncassation then closes the record by clearing IsCurrent and stamping
 * the current time, after which IncassationDate becomes readable. ToString feeds Sign, so the
 * signature covers the counts, total, state and date together with the Id and key.
 */
using System;

namespace windows
{
    /// <summary>
    /// Marked Serializable, so every private field, the key included, is part of the serialized
    /// form.
    /// </summary>
    [Serializable]
    public class IncassationCoin
    {
        private Guid _Id;
        
        /// <summary>
        /// _nominals and _money are parallel arrays: _money[i] counts the coins whose value is
        /// _nominals[i].
        /// </summary>
        private long[] _nominals;
        private long[] _money;
        
        private bool _isCurrent;
        private bool _isSrvrRegistered;

        private DateTime _dtime;
        private string _key;
        private string _XMLData;


        public IncassationCoin(string key, ClientServer.Country county)
        {
            _Id = Guid.NewGuid();

            // For any other country both arrays stay null.
            if (county == ClientServer.Country.Russia)
            {
                // Position, not value, links a nominal to Count1 through Count10, so a Kazakhstan
                // coin of 50 is counted in Count5.
                _nominals = new long[] { 1, 2, 5, 10 };
                _money = new long[4];
                for (int i = 0; i < 4; i++)
                    _money[i] = 0;
            }
            if (county == ClientServer.Country.Kazakhstan)
            {
                _nominals = new long[] { 10, 20, 50, 100 };
                _money = new long[4];
                for (int i = 0; i < 4; i++)
                    _money[i] = 0;
            }

            _isCurrent = true;
            _isSrvrRegistered = false;

            _key = key;
            _XMLData = "";
        }

        public long Count1 {
            get 
            {
                return _money[0];
            }
            protected set 
            {
                _money[0] = value;
            }
        }

        public long Count2 {
            get
            {
                return _money[1];
            }
            protected set
            {
                _money[1] = value;
            }
        }

        public long Count5 {
            get
            {
                return _money[2];
            }
            protected set
            {
                _money[2] = value;
            }
        }

        public long Count10 {
            get
            {
                return _money[3];
            }
            protected set
            {
                _money[3] = value;
            }
        }

        /// <summary>
        /// Number of coins regardless of their value.
        /// </summary>
        public long TotalCount {
            get 
            {
                long count = 0;
                for (int i = 0; i < _money.Length; i++)
                    count += _money[i];
                return count;
            }
        }

        /// <summary>
        /// Example: Russia with counts 3, 0, 2, 1 gives 3*1 + 0*2 + 2*5 + 1*10 = 23.
        /// </summary>
        public long TotalSumm {
            get { 
                long summ = 0;
                for (int i = 0; i < _money.Length; i++)
                    summ += _money[i] * _nominals[i];
                return summ;
            }
        }

        public DateTime IncassationDate {
            get 
            {
                // Only a closed record has a date; reading it while IsCurrent is set throws.
                if (!IsCurrent)
                    return _dtime;
                else
                    throw new Exception("Обращение к неинициализированному значению. Ищем ошибку в классе Incassations.");
            }
            protected set 
            {
                _dtime = value;
            }
        }
        
        protected string EncryptedKey {
            get 
            {
                return _key;
            }
        }

        public bool IsCurrent {
            get 
            {
                return _isCurrent;
            }
            protected set 
            {
                _isCurrent = value;
            }
        }

        public bool IsRegisteredOnServer {
            get 
            {
                return _isSrvrRegistered;
            }
            set 
            {
                _isSrvrRegistered = value;
            }
        }

        public string XMLData {
            get 
            {
                return _XMLData;
            }
            protected set 
            {
                _XMLData = value;
            }
        }

        public override string ToString()
        {
            string result = "";
            for (int i = 0; i < _money.Length; i++)
                result += (_money[i]).ToString() + "x" + (_nominals[i]).ToString() + ", ";
            // For the counts above, a current record reads "3x1, 0x2, 2x5, 1x10, Total: 23.
            // Incassation is current. ".
            result += "Total: " + TotalSumm + ". Incassation is ";
            if (this.IsCurrent)
                result += "current. ";
            else
            {
                if (_isSrvrRegistered)
                    result += "archived and registered. ";
                else
                    result += "archived but unregistered. ";
                result += "Date is " + _dtime.ToString()+".";
            }           
            return result;
        }

        /// <summary>
        /// Because ToString includes the registration state and the date, setting
        /// IsRegisteredOnServer or calling MakeIncassation changes the signature.
        /// </summary>
        public string Sign {
            get 
            {
                string got = this.ToString();
                return ClientServer.Security.Get_MD5(_Id.ToString() + got + _key);
            }   
        }

        /// <summary>
        /// Not guarded, so calling it again overwrites the date.
        /// </summary>
        public void MakeIncassation()
        {
            _isCurrent = false;
            _dtime = DateTime.Now;
        }

        public void AddCoinToIncassation(long arg_nominal)
        {
            int index = -1;
            // Scans all four positions and keeps the last match; with distinct nominals there is
            // at most one.
            for (int i = 0; i < 4; i++)
                if (arg_nominal == _nominals[i])
                    index = i;
            // A value outside this country's nominal set throws and leaves the counts unchanged.
            if (index == -1)
                throw new Exception("Попытка внести в инкассацию монету номиналом в "+arg_nominal.ToString()+" рублей.");
            _money[index]++;
        }
    }
}
