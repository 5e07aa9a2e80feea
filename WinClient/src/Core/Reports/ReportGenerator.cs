using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using pelranix;
using WinClient.DataLayer;
using WinClient.Helpers;

namespace WinClient.Core.Reports
{
    /// <summary>
    /// Выгрузка списка платежей за период в книгу Excel 97-2003 (.xls): заголовок с терминалом и
    /// периодом, строка на платёж (ReportPayment) и итоги успешных платежей (ReportPaymentsFilter).
    /// Успешный платёж - проведённый сервером (состояние 1000 или 1001).
    /// </summary>
    public class ReportGenerator
    {
        private static readonly string[] Headers =
        {
            "№", "Транзакция", "Статус", "Дата", "Чек", "Счет", "Поставщик", "Принято", "К зачислению",
            "Дополнительно", "Комментарий", "Состояние", "Ошибка"
        };

        public byte[] GetReport(List<PaymentDto> payments, DateTime dateFrom, DateTime dateTo)
        {
            List<ReportPayment> rows = payments.Select((p, i) => ToReportPayment(p, i + 1)).ToList();
            List<PaymentDto> succeeded = payments.Where(p => p.State != null && (p.State.Code == 1000 || p.State.Code == 1001)).ToList();
            ReportPaymentsFilter filter = new ReportPaymentsFilter
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                TerminalID = PersonData.Data == null ? string.Empty : PersonData.Data.Terminal_id.ToString(),
                SuccessfulPaymentsCount = succeeded.Count,
                SuccessfulPaymentsAmountFrom = succeeded.Sum(p => p.AmountFrom),
                SuccessfulPaymentsAmountTo = succeeded.Sum(p => p.AmountTo)
            };

            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Платежи");
            int r = 0;
            sheet.CreateRow(r++).CreateCell(0).SetCellValue(string.Format("Платежи терминала {0} с {1:dd.MM.yyyy} по {2:dd.MM.yyyy}",
                filter.TerminalID, filter.DateFrom, filter.DateTo));
            r++;

            IRow header = sheet.CreateRow(r++);
            for (int c = 0; c < Headers.Length; c++)
                header.CreateCell(c).SetCellValue(Headers[c]);

            foreach (ReportPayment p in rows)
            {
                IRow row = sheet.CreateRow(r++);
                row.CreateCell(0).SetCellValue(p.RowNumber);
                row.CreateCell(1).SetCellValue(p.TransactionNumber);
                row.CreateCell(2).SetCellValue(p.Status);
                row.CreateCell(3).SetCellValue(p.ReceiptDateTime.ToString("dd.MM.yyyy HH:mm:ss"));
                row.CreateCell(4).SetCellValue(p.ReceiptNumber);
                row.CreateCell(5).SetCellValue(p.AccountNumber);
                row.CreateCell(6).SetCellValue(p.Provider);
                row.CreateCell(7).SetCellValue((double)p.AmountFrom);
                row.CreateCell(8).SetCellValue((double)p.AmountTo);
                row.CreateCell(9).SetCellValue(p.Additional);
                row.CreateCell(10).SetCellValue(p.Comment);
                row.CreateCell(11).SetCellValue(p.PaymentState);
                row.CreateCell(12).SetCellValue(p.Error);
            }

            r++;
            IRow total = sheet.CreateRow(r);
            total.CreateCell(0).SetCellValue("Успешных платежей");
            total.CreateCell(1).SetCellValue((double)filter.SuccessfulPaymentsCount);
            total.CreateCell(6).SetCellValue("Итого");
            total.CreateCell(7).SetCellValue((double)filter.SuccessfulPaymentsAmountFrom);
            total.CreateCell(8).SetCellValue((double)filter.SuccessfulPaymentsAmountTo);

            using (MemoryStream ms = new MemoryStream())
            {
                book.Write(ms);
                return ms.ToArray();
            }
        }

        private static ReportPayment ToReportPayment(PaymentDto p, int number)
        {
            string status;
            PaymentHelper.AllStatuses.TryGetValue(p.Status, out status);
            return new ReportPayment
            {
                RowNumber = number,
                TransactionNumber = p.TransactionNumber,
                Status = status ?? p.Status.ToString(),
                ReceiptDateTime = p.ReceiptDateTime,
                ReceiptNumber = p.ReceiptNumber,
                AccountNumber = p.AccountNumber,
                Provider = ProviderName(p.ServiceID),
                AmountFrom = p.AmountFrom,
                AmountTo = p.AmountTo,
                Additional = p.Additional,
                Comment = p.Comment,
                PaymentState = p.State == null ? string.Empty : p.State.Name,
                Error = p.State == null || p.State.ResultCode == "0" ? string.Empty : p.State.ResultCodeName
            };
        }

        /// <summary>Название провайдера из каталога; код услуги, если каталог его не знает</summary>
        private static string ProviderName(string serviceId)
        {
            try
            {
                ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(serviceId);
                if (provider != null)
                    return provider.Label;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("ReportGenerator: каталог провайдеров", ex);
            }
            return serviceId;
        }
    }
}
