using System;


namespace DataTransferObjects
{
    /// <summary>
    /// Класс - конвертор (Mapper) задач для классов DTO и их ответов.
    /// Уведомление пользователя кошелька "КИТ" 
    /// о смене пароля.
    /// </summary>
    public class ValnoRenRemindPasswordMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_ValnoRenRemindPassword Req;

        #endregion Переменные

        public bool OperationResult { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Класс - конвертор (Mapper) задач для классов DTO и их ответов.
        /// Уведомление пользователя кошелька "КИТ" 
        /// о смене пароля.
        /// </summary>
        public ValnoRenRemindPasswordMapper(string phoneNumber)
        { Req = new Request_ValnoRenRemindPassword(phoneNumber); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        /// <summary>
        /// A null reply and a reply of another type both throw ArgumentException. OperationResult
        /// and ErrorMessage are always set together.
        /// </summary>
        public void Process(BaseDTO dto)
        {
            Response_ValnoRenRemindPassword resp = dto as Response_ValnoRenRemindPassword;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            OperationResult = resp.OperationResult;
            ErrorMessage = resp.ErrorMessage;
        }

        #endregion
    }
}
