/*
 * Builds a report request from phone, password and an integer report type, and Process stores the
 * response's ReportRow array in Rows.
 */
using System;
using ClientServer.LorraRel;


namespace DataTransferObjects
{
    public class GetReportLorraRelMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetReportLorraRel Req;

        #endregion Переменные

        public ReportRow[] Rows { get; set; }


        /// <summary>
        /// The report type is passed through unchanged; its allowed values are not checked here.
        /// </summary>
        public GetReportLorraRelMapper(string phone, string password, int reportType)
        { Req = new Request_GetReportLorraRel(phone, password, reportType); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetReportLorraRel resp = dto as Response_GetReportLorraRel;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // Rows shares the response's array rather than copying it.
            Rows = resp.Rows;
        }

        #endregion
    }
}
