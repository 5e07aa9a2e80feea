/*
 * Static lookup data for payments: a numeric state table with display names, labels for each
 * listed PaymentStatus value, input mask patterns and validation messages. IsFinalState picks out
 * the three codes that end the state table.
 */
using System.Collections.Generic;

namespace WinClient.Core
{
    public class PaymentHelper
    {
        /// <summary>
        /// Окончательный статус
        /// </summary>
        public static bool IsFinalState(int code)
        {
            // Codes 1000, 1001 and 1010 are the last three entries of AllStates. For example, 140
            // returns false and 1010 returns true. Any code outside the table also returns false.
            return code == 1000 || code == 1001 || code == 1010;
        }

        /// <summary>
        /// Entries run in ascending code order. Codes 1000 and 1001 share one name, so looking up
        /// by name does not give a single code.
        /// </summary>
        public static readonly PaymentState[] AllStates = new PaymentState[]
            {
                new PaymentState {Code = 10, Name = "Не обработан"},
                new PaymentState {Code = 19, Name = "Поставлен в очередь авторизации"},
                new PaymentState {Code = 20, Name = "Проверка платежного агента"},
                new PaymentState {Code = 21, Name = "Платежный агент проверен"},
                new PaymentState {Code = 30, Name = "Проверка провайдера"},
                new PaymentState {Code = 31, Name = "Провайдер проверен"},
                new PaymentState {Code = 40, Name = "Проходит финансовый контроль"},
                new PaymentState {Code = 41, Name = "Финансовый контроль пройден"},
                new PaymentState {Code = 50, Name = "Подготовка к проведению"},
                new PaymentState {Code = 100, Name = "Авторизован"},
                new PaymentState {Code = 110, Name = "Проходит авторизацию у провайдера"},
                new PaymentState {Code = 120, Name = "Авторизован у провайдера"},
                new PaymentState {Code = 130, Name = "Отправлен провайдеру"},
                new PaymentState {Code = 140, Name = "Проводится"},
                new PaymentState {Code = 1000, Name = "Проведен"},
                new PaymentState {Code = 1001, Name = "Проведен"},
                new PaymentState {Code = 1010, Name = "Не проведен"}
            };

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any PaymentStatus value not
        /// listed here. Use TryGetValue where a status may be missing.
        /// </summary>
        public static readonly Dictionary<PaymentStatus, string> AllStatuses = new Dictionary<PaymentStatus, string>
            {
                {PaymentStatus.InQueue, "В очереди"},
                {PaymentStatus.Process, "Отправляется"},
                {PaymentStatus.Sended, "Отправлен"},
                {PaymentStatus.Canceled, "Отменен"},
                {PaymentStatus.Waiting, "Ожидание"},
                {PaymentStatus.Edit, "Редактирование"},
            };

        /// <summary>
        /// In these masks each asterisk holds one input character, and the other symbols are fixed
        /// separators. The Visa mask is 16 characters with no breaks, while the Mastercard mask
        /// splits the same 16 into groups of four.
        /// </summary>
        public static readonly string DefaultPhone = "(***) ***-**-**";
        public static readonly string DefaultBicBank = "*********";
        public static readonly string DefaultAcountNumber = "********************";
        public static readonly string DefaultVisaCardNumber = "****************";
        public static readonly string DefaultMastercardNumber = "****-****-****-****";
        public static readonly string DefaultPassportSerial = "****";
        public static readonly string DefaultPassportNumber = "******";
        public static readonly string DefaultPassportDepartment = "***-***";
        public static readonly string DefaultDate = "**.**.****";
        /// <summary>
        /// These are validation messages for numeric input. They read "must be positive" and "must
        /// be a number".
        /// </summary>
        public static readonly string MustBePositiveErrorMessage = "Должно быть положительным";
        public static readonly string MustBeNumberErrorMessage = "Должно быть числом";
    }
}
