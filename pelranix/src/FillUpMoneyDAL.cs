using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        /// <summary>Остаток по кассетам для страницы выдачи</summary>
        public string Information
        {
            get
            {
                return Current.Cassets.Count == 0 ? "Кассеты диспенсера не заправлены"
                    : string.Join(Environment.NewLine, Current.Cassets.Select((c, i) => string.Format("Кассета {0}: {1} x {2}", i, Remaining(c), c.Nominal)).ToArray());
            }
        }

        static int Remaining(CashCasset c) { return c.Count - c.OutCount; }

        /// <summary>
        /// Раскладка суммы по кассетам (сначала крупные купюры). false - сумма не положительна;
        /// MoneyFillUpException - сумму нельзя выдать имеющимися купюрами.
        /// </summary>
        public bool TryToGetValues(decimal summ, out DispenseAction[] actions)
        {
            actions = null;
            if (summ <= 0) return false;
            decimal rest = summ;
            List<DispenseAction> result = new List<DispenseAction>();
            foreach (var c in Current.Cassets.Select((c, i) => new { Casset = c, Index = i }).Where(x => x.Casset.Nominal > 0).OrderByDescending(x => x.Casset.Nominal))
            {
                int count = (int)Math.Min(Remaining(c.Casset), Math.Floor(rest / c.Casset.Nominal));
                if (count <= 0) continue;
                result.Add(new DispenseAction { Index = c.Index, Nominal = c.Casset.Nominal, Count = count });
                rest -= count * c.Casset.Nominal;
            }
            if (rest != 0)
                throw new MoneyFillUpException(string.Format("Сумму {0} невозможно выдать имеющимися купюрами", summ));
            actions = result.ToArray();
            return true;
        }

        public decimal GetDispenseSum(DispenseResult[] results)
        {
            return results.Sum(r => (decimal)r.UserCount * Current.Cassets[r.Index].Nominal);
        }

        public string Information_Request(DispenseAction[] actions)
        {
            return "Запрос на выдачу: " + string.Join("; ", (actions ?? new DispenseAction[0]).Select(a => string.Format("кассета {0}: {1} x {2}", a.Index, a.Count, a.Nominal)).ToArray());
        }

        public string Information_Response(DispenseResult[] results)
        {
            if (results == null) return "Ответ диспенсера не получен";
            return "Выдано: " + string.Join("; ", results.Select(r => string.Format("кассета {0}: вынуто {1}, выдано {2}, в отбраковку {3}", r.Index, r.OutCount, r.UserCount, r.RejectCount)).ToArray());
        }

        void Save()
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                new BinaryFormatter().Serialize(fs, Current);
            Logs.AddMessageToLog("Диспенсер: " + string.Join("; ", Current.Cassets));
        }
    }

    /// <summary>Сумму нельзя выдать из кассет диспенсера</summary>
    public class MoneyFillUpException : Exception
    {
        public MoneyFillUpException(string message) : base(message) { }
    }
}
