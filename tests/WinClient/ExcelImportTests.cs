using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ServerDAL;
using WinClient.Helpers;
using Xunit;

namespace Tests.WinClient
{
    [Collection("WorkDir")]
    public class ExcelImportTests
    {
        /// <summary>Книга .xlsx с одним листом; числа пишутся числами, строки - строками</summary>
        static string Book(params object[][] rows)
        {
            string path = Path.Combine(WinClientDir.Enter(), Guid.NewGuid().ToString("N") + ".xlsx");
            var book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Лист1");
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] is string) row.CreateCell(c).SetCellValue((string)rows[r][c]);
                    else row.CreateCell(c).SetCellValue(Convert.ToDouble(rows[r][c]));
                }
            }
            using (var fs = File.Create(path))
                book.Write(fs);
            return path;
        }

        static object[] Row(ImportPayment p)
        {
            return new object[] { p.ServiceID, p.AccountNumber, p.AmountFrom, p.AmountTo };
        }

        [Fact]
        public void PlainListTakesAccountAndBothAmountsFromColumnsFiveToSeven()
        {
            string file = Book(new object[] { "№", "Дата", "Агент", "Тип", "Счет", "Принято", "К зачислению" },
                new object[] { 1, "01.02.2020", "A", "T", "40817810000000000001", 1000, 980 },
                new object[] { 2, "01.02.2020", "A", "T", "40817810000000000002", "250,5", "245,5" });
            List<ImportPayment> list = ExcelReader.Read(file);
            Assert.Equal(new[] { new object[] { null, "40817810000000000001", 1000m, 980m }, new object[] { null, "40817810000000000002", 250.5m, 245.5m } },
                list.Select(Row));
        }

        [Fact]
        public void BankListPacksDetailsAndSplitsByFifteenThousandWithCommission()
        {
            string file = Book(new object[] { "БИК", "Счет", "Номер", "Сумма", "Фамилия", "Имя", "Отчество", "Телефон" },
                new object[] { "044525225", "40817810000000000001", "77", 32000, "Иванов", "Иван", "Иванович", "9161234567" },
                new object[] { "Итого", "", "", 32000, "", "", "", "" });
            List<ImportPayment> list = ExcelReader.ReadAllBank(file);
            // 15000 + 15000 + 2000, с каждой части 2% комиссии; последняя строка листа - итог, её нет
            Assert.Equal(new[] { 15000m, 15000m, 2000m }, list.Select(p => p.AmountFrom));
            Assert.Equal(new[] { 14700m, 14700m, 1960m }, list.Select(p => p.AmountTo));
            Assert.All(list, p => Assert.Equal("BIK=044525225;account=40817810000000000001;number=77;surname=Иванов;firstname=Иван;secondname=Иванович;phonenumber=9161234567;", p.AccountNumber));
        }

        [Fact]
        public void MobileListTakesCommissionOfTheRecognizedOperator()
        {
            string file = Book(new object[] { "Телефон", "Сумма" },
                new object[] { "9161234567", 500 },
                new object[] { "9031234567", 200 });
            List<ImportPayment> list = ExcelReader.ReadAllMobile(file);
            // 916 - услуга 100 (2%, не меньше 10), 903 - услуга 101 (5%)
            Assert.Equal(new[] { new object[] { null, "9161234567", 500m, 490m }, new object[] { null, "9031234567", 200m, 190m } }, list.Select(Row));
        }

        [Fact]
        public void SalaryListRoutesByAccountAndSplitsByTenThousandCredited()
        {
            string file = Book(new object[] { "Телефон", "Счет", "Сумма" },
                new object[] { "9161234567", "1234567890", 5000 },
                new object[] { "9161234567", "4276000000000001", 15000 });
            List<ImportPayment> list = ExcelReader.ReadAllSalary(file);
            string card = "phonenumber=9161234567;number=4276000000000001;";
            // сумма в файле - к зачислению; с клиента - с комиссией 2%
            Assert.Equal(new[]
            {
                new object[] { "6088", "1234567890", 5102.04m, 5000m },
                new object[] { "525", card, 10204.08m, 10000m },
                new object[] { "525", card, 5102.04m, 5000m }
            }, list.Select(Row));
            // строка без суммы не пропадает молча: чтение файла прерывается ошибкой
            Assert.ThrowsAny<Exception>(() => ExcelReader.ReadAllSalary(Book(new object[] { "Телефон", "Счет", "Сумма" },
                new object[] { "9161234567", "1234567890", 5000 },
                new object[] { "9161234567", "bad row" })));
        }

        [Fact]
        public void UniversalListTakesServiceFromTheFirstColumnAndSkipsTheHeader()
        {
            string file = Book(new object[] { "Провайдер", "Номер", "Сумма" },
                new object[] { "101", "9031234567", 100 },
                new object[] { "650", "40817810000000000001", 1000 });
            List<ImportPayment> list = ExcelReader.ReadAllUniversal(file);
            Assert.Equal(new[] { new object[] { "101", "9031234567", 100m, 95m }, new object[] { "650", "40817810000000000001", 1000m, 980m } },
                list.Select(Row));
            // строка данных без суммы не пропадает молча, как заголовок
            Assert.ThrowsAny<Exception>(() => ExcelReader.ReadAllUniversal(Book(new object[] { "Провайдер", "Номер", "Сумма" },
                new object[] { "101", "9031234567", 100 },
                new object[] { "650", "40817810000000000001" })));
        }
    }
}
