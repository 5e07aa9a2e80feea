/*
 * Builds the plain-text preview of a payment request: agent details and terminal, then the date
 * and time, the two amounts, their difference as the system fee, the operator, an account label
 * and a closing confirmation with a signature line. The lines are appended to one string, and the
 * result has no trailing newline.
 */
using System;
using System.Linq;
using pelranix;

namespace WinClient.Helpers
{
    public static class PreviewCheckCreator
    {
        public static string GetText(decimal from, decimal to, string n, string tnumber, string s, string performer, string performer_tyn, string customProviderText = null)
        {
            string source = string.Empty;
            source += "ЗАЯВКА НА ПЛАТЕЖ" + Environment.NewLine;
            source += Environment.NewLine;
            source += "СВЕДЕНИЯ ОБ АГЕНТЕ" + Environment.NewLine;
            source += "Наименование:" + performer + Environment.NewLine;
            source += "ИНН: " + performer_tyn + Environment.NewLine;
            source += "Автомат/Терминал: " + tnumber + Environment.NewLine;
            source += Environment.NewLine;
            source += "СВЕДЕНИЯ О ПЛАТЕЖЕ" + Environment.NewLine;
            source += "Дата: " + DateTime.Now.ToLongDateString() + " Время: " + DateTime.Now.ToLongTimeString() + Environment.NewLine;
            source += "Сумма:        " + from.ToString() + " руб." + Environment.NewLine;
            source += "К зачислению: " + to.ToString() + " руб." + Environment.NewLine;
            // The fee is the plain difference: a from of 115 and a to of 100 print 15, and if to
            // exceeds from the negative value is printed as is.
            source += "Комиссия системы: " + (from - to).ToString() + " руб." + Environment.NewLine;
            source += "Оператор: " + s + Environment.NewLine;
            // A non-empty customProviderText replaces the label that AccountNumberFormater
            // otherwise builds from the credited amount and n.
            source += string.IsNullOrEmpty(customProviderText) ?
                new AccountNumberFormater(to).GetAccountNumberLabel(n) :
                customProviderText;
            source += Environment.NewLine;
            source += "Настоящим подтверждаю правильность реквизитов платежа и согласие с условиями его проведения.";
            source += Environment.NewLine;
            source += "Подпись клиента: ______________";
            return source;
        }
    }
}
