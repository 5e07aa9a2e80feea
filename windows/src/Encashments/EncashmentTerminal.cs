/*
 * Counts the banknotes collected from a terminal, one counter per denomination slot, and turns
 * those counts into a total amount and a note count. The country given at construction decides
 * which face value lands in which of the nine slots, both in AddMoney and in TotalSumm, so the two
 * mappings must stay in step. An instance either starts empty and grows note by note, or is loaded
 * with stored counts through the obsolete constructor; Fill copies counts and status from another
 * instance.
 */
using System;
using ClientServer;


namespace windows.Encashments
{
    // Преамбула - инкассация для терминала подразумевает сбор банкнот по баратнам каждого номинала. Каждый такой баратн
    // складироватся в отдельном бункере терминала.  Поэтому данные собираются в соотвествии с номиналами.

    [Serializable]
    public class EncashmentTerminal
    {
        /// <summary>
        /// Fixed for the object's lifetime and not copied by Fill, so a copy keeps reading the
        /// slots by its own country's mapping.
        /// </summary>
        private readonly Country country;
        
        /// <summary>Номинал 5 леев для молдавии</summary>
        public uint Nominal1 { get; private set; }

        /// <summary>Номинал 10 леев для молдавии</summary>
        public uint Nominal2 { get; private set; }

        /// <summary>Номинал 50 леев для молдавии</summary>
        public uint Nominal3 { get; private set; }

        /// <summary>Номинал 100 леев для молдавии</summary>
        public uint Nominal4 { get; private set; }

        /// <summary>Номинал 500 леев для молдавии</summary>
        public uint Nominal5 { get; private set; }

        /// <summary>Номинал 1000 леев для молдавии</summary>
        public uint Nominal6 { get; private set; }

        /// <summary>Номинал 5000 леев для молдавии</summary>
        public uint Nominal7 { get; private set; }

        /// <summary>Номинал 200 леев для молдавии</summary>
        public uint Nominal8 { get; private set; }

        /// <summary>Номинал 2000 леев для молдавии</summary>
        public uint Nominal9 { get; private set; }

        /// <summary>Дата и время инкассации</summary>
        public DateTime? EncashmentDate { get; set; }

        /// <summary>Электронная подпись инкассации</summary>
        public string Sign { get; set; }

        /// <summary>Был ли проделан этот объект на сервере?</summary>
        public bool IsRegisteredOnServer { get; set; }

        /// <summary>
        /// All nine counters start at zero, with no date, no signature and not registered.
        /// </summary>
        public EncashmentTerminal(Country country)
        {
            this.country = country;
        }

        /// <summary>Конструктор для загрузки инкассации терминала</summary>
        /// <param name="Nominal1">Номинал 1</param>
        /// <param name="Nominal2">Номинал 2</param>
        /// <param name="Nominal3">Номинал 3</param>
        /// <param name="Nominal4">Номинал 4</param>
        /// <param name="Nominal5">Номинал 5</param>
        /// <param name="Nominal6">Номинал 6</param>
        /// <param name="Nominal7">Номинал 7</param>
        /// <param name="Nominal8">Номинал 8</param>
        /// <param name="Nominal9">Номинал 9</param>
        /// <param name="isRegisteredOnServer">Передан ли заказ на сервер?</param>
        /// <param name="encashmentDate">Дата и время инкассации</param>
        [Obsolete("Конструктор для загрузки устаревшего типа инкассаций (капитана). При добавлении нового номинала его НЕ НУЖНО модифицировать.")]
        public EncashmentTerminal(Country country,
            uint Nominal1, uint Nominal2, uint Nominal3, uint Nominal4, uint Nominal5,
            uint Nominal6, uint Nominal7, uint Nominal8, uint Nominal9, bool isRegisteredOnServer, DateTime? encashmentDate)
        {
            // Sign is not a parameter and stays unset here.
            this.country = country;
            this.Nominal1 = Nominal1;
            this.Nominal2 = Nominal2;
            this.Nominal3 = Nominal3;
            this.Nominal4 = Nominal4;
            this.Nominal5 = Nominal5;
            this.Nominal6 = Nominal6;
            this.Nominal7 = Nominal7;
            this.Nominal8 = Nominal8;
            this.Nominal9 = Nominal9;
            this.IsRegisteredOnServer = isRegisteredOnServer;
            this.EncashmentDate = encashmentDate;
        }

        /// <summary>Наращиваем количество банкнот определённого номинала</summary>
        public void AddMoney(uint nominal)
        {
            // A face value with no match, or a country outside these three blocks, changes nothing
            // and raises no error. For Moldova, AddMoney(200) increments Nominal8, not Nominal4,
            // because slot 8 holds 200.
            if (country == Country.Moldova)
            {
                if (nominal == 5)
                    Nominal1 += 1;
                else if (nominal == 10)
                    Nominal2 += 1;
                else if (nominal == 50)
                    Nominal3 += 1;
                else if (nominal == 100)
                    Nominal4 += 1;
                else if (nominal == 500)
                    Nominal5 += 1;
                else if (nominal == 1000)
                    Nominal6 += 1;
                else if (nominal == 5000)
                    Nominal7 += 1;
                else if (nominal == 200)
                    Nominal8 += 1;
                else if (nominal == 2000)
                    Nominal9 += 1;
            }
            // For Russia the slots shift: 200 goes to Nominal1 and 20000 to Nominal8, while
            // Nominal7 and Nominal9 are never incremented.
            if (country == Country.Russia)
            {
                if (nominal == 200)
                    Nominal1 += 1;
                else if (nominal == 500)
                    Nominal2 += 1;
                else if (nominal == 1000)
                    Nominal3 += 1;
                else if (nominal == 2000)
                    Nominal4 += 1;
                else if (nominal == 5000)
                    Nominal5 += 1;
                else if (nominal == 10000)
                    Nominal6 += 1;
                else if (nominal == 20000)
                    Nominal8 += 1;
            }
            // These are separate ifs rather than an else-if chain, but the values are distinct, so
            // at most one slot changes per call; Nominal7 to Nominal9 stay untouched.
            if (country == Country.Ecuador)
            {
                if (nominal == 1)
                    Nominal1 += 1;
                if (nominal == 5)
                    Nominal2 += 1;
                if (nominal == 10)
                    Nominal3 += 1;
                if (nominal == 20)
                    Nominal4 += 1;
                if (nominal == 50)
                    Nominal5 += 1;
                if (nominal == 100)
                    Nominal6 += 1;
            }
        }

        /// <summary>Подсчёт общей суммы денег инкассации</summary>
        public virtual uint TotalSumm
        {
            // Each branch weights the slots with the face values AddMoney used for that country:
            // for Moldova, Nominal5 = 2 and Nominal8 = 1 give 2*500 + 1*200 = 1200. The arithmetic
            // is uint, so in the default unchecked context a total above uint.MaxValue wraps
            // instead of throwing.
            get
            {
                if (country == Country.Moldova)
                    return Nominal1 * 5 +
                           Nominal2 * 10 +
                           Nominal3 * 50 +
                           Nominal4 * 100 +
                           Nominal5 * 500 +
                           Nominal6 * 1000 +
                           Nominal7 * 5000 +
                           Nominal8 * 200 +
                           Nominal9 * 2000;
                // Nominal7 and Nominal9 are left out for Russia, so counts loaded into them add to
                // TotalCount but not to the sum.
                if (country == Country.Russia)
                    return Nominal1*200 +
                       Nominal2*500 +
                       Nominal3*1000 +
                       Nominal4*2000 +
                       Nominal5*5000 +
                       Nominal6*10000 +
                       Nominal8 * 20000;
                // Slot 1 holds notes of face value 1, hence no multiplier: three notes of 20 and
                // one of 1 give 3*20 + 1 = 61.
                if (country == Country.Ecuador)
                    return Nominal1 +
                           Nominal2 * 5 +
                           Nominal3 * 10 +
                           Nominal4 * 20 +
                           Nominal5 * 50 +
                           Nominal6 * 100;
                // Any other country yields zero whatever the counters hold.
                return 0;
            }
        }

        /// <summary>Подсчёт общего количества банкнот</summary>
        public virtual int TotalCount 
        {
            get
            {
                // Adds all nine slots regardless of country, including slots TotalSumm ignores;
                // the addition happens in uint before the cast to int.
                return (int)(Nominal1+Nominal2+Nominal3+Nominal4+Nominal5+Nominal6+Nominal7+Nominal8+Nominal9);
            }
        }

        /// <summary>
        /// Overwrites the nine counters, the registration flag and the date from source, while Sign
        /// and country keep this object's values; a null source throws on the first read.
        /// </summary>
        public void Fill(EncashmentTerminal source)
        {
            Nominal1 = source.Nominal1;
            Nominal2 = source.Nominal2;
            Nominal3 = source.Nominal3;
            Nominal4 = source.Nominal4;
            Nominal5 = source.Nominal5;
            Nominal6 = source.Nominal6;
            Nominal7 = source.Nominal7;
            Nominal8 = source.Nominal8;
            Nominal9 = source.Nominal9;
            IsRegisteredOnServer = source.IsRegisteredOnServer;
            EncashmentDate = source.EncashmentDate;
        }
    }
}
