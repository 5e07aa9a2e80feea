using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ClientServer;

namespace pelranix
{
    /// <summary>Денежная кассета диспенсера</summary>
    [Serializable]
    public class CashCasset
    {
        public int Nominal;
        /// <summary>Загружено при замене кассеты</summary>
        public int Count;
        /// <summary>Вынуто из кассеты</summary>
        public int OutCount;
        /// <summary>Выдано клиентам</summary>
        public int UserCount;
        /// <summary>Ушло в отбраковку</summary>
        public int RejectCount;
        /// <summary>Диспенсер ответил, что кассета пуста</summary>
        public bool HardEmptyFlag;

        public override string ToString()
        {
            return string.Format("Номинал: {0}, загружено: {1}, выдано: {2}, в отбраковке: {3}, остаток: {4}",
                Nominal, Count, UserCount, RejectCount, Count - OutCount);
        }
    }

    /// <summary>Текущее пополнение диспенсера</summary>
    [Serializable]
    public class FillUpMoney
    {
        public List<CashCasset> Cassets = new List<CashCasset>();
        public DateTime SetUpDate;

        /// <summary>Пополнений ещё не было</summary>
        public bool IsEmpty
        {
            get { return Cassets.Count == 0; }
        }
    }

    /// <summary>Учёт денег в кассетах диспенсера (db\FillUpMoney.dat)</summary>
    public class FillUpMoneyDAL
    {
        readonly string path = Environment.CurrentDirectory + "\\db\\FillUpMoney.dat";

        public FillUpMoneyDAL(long terminalId, Country country)
        {
            Current = new FillUpMoney();
            if (File.Exists(path))
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    Current = (FillUpMoney)new BinaryFormatter().Deserialize(fs);
        }

        public FillUpMoney Current { get; private set; }

        /// <summary>Учёт выдачи по кассетам</summary>
        public void MakeDispense(DispenseResult[] results)
        {
            foreach (DispenseResult r in results)
            {
                CashCasset c = Current.Cassets[r.Index];
                c.OutCount += r.OutCount;
                c.UserCount += r.UserCount;
                c.RejectCount += r.RejectCount;
            }
            Save();
        }

        /// <summary>Замена кассет: новое пополнение</summary>
        public void ReplaceCassetes(DispenseAction[] actions)
        {
            FillUpMoney fill = new FillUpMoney { SetUpDate = DateTime.Now };
            foreach (DispenseAction a in actions)
                fill.Cassets.Add(new CashCasset { Nominal = a.Nominal, Count = a.Count });
            Current = fill;
            Save();
        }

        void Save()
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                new BinaryFormatter().Serialize(fs, Current);
            Logs.AddMessageToLog("Диспенсер: " + string.Join("; ", Current.Cassets));
        }
    }
}
