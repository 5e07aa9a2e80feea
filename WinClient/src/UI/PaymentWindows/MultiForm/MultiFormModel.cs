/*
 * Holds the fields of a multi-field payment form and an optional barcode. It can fill required
 * fields from the barcode's rules, build the account number from the fields, and report whether
 * the form is valid. Both constructors reject a null or empty field list with ArgumentException.
 */
using System;
using System.Collections.Generic;
using WinClient.Helpers;
using System.Windows.Controls;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    public class MultiFormModel
    {
        private BarCode barCode;

        public BarCode BarCodeModel
        {
            get { return barCode; }
        }

        public MultiFormModel(List<IField> fields)
        {
            if (fields == null || fields.Count == 0)
                throw new ArgumentException("Неверный параметр");

            Fields = fields;
        }

        public MultiFormModel(List<IField> fields, BarCode barCode)
        {
            if (fields == null || fields.Count == 0)
                throw new ArgumentException("Неверный параметр");

            Fields = fields;
            this.barCode = barCode;
        }

        /// <summary>
        /// Returns false without touching any field when no barcode was supplied. summToPay stays 0
        /// if the barcode has no rule for summFieldName.
        /// </summary>
        public bool ApplyBarCode(string summFieldName, out decimal summToPay)
        {
            summToPay = 0;
            if (barCode != null)
            {
                //перебираем все поля
                foreach (IField field in Fields)
                {
                    //IsRequired проставил для того, чтобы из штрихкода применились к полям только обязательные к заданию атрибуты
                    if (field.IsRequired && barCode.Rules.ContainsKey(field.Name))
                        field.FillValue(string.Format("{0}={1};", field.Name, barCode.Rules[field.Name].Value));
                }

                // The rule stored under the sum field name must be a SummBarCodeRule, or the cast
                // throws.
                if (barCode.Rules.ContainsKey(summFieldName))
                    summToPay = ((SummBarCodeRule)barCode.Rules[summFieldName]).GetSummValue();
                return true;
            }
            return false;
        }

        public List<IField> Fields
        {
            get;
            private set;
        }

        public string AccountNumber
        {
            get
            {
                // Each field's part is appended in list order, so the field order decides the
                // order of the account number.
                string account = string.Empty;
                foreach (IField field in Fields)
                    account += field.AccountNumber;

                return account;
            }
        }

        public bool IsValid
        {
            get
            {
                // Starts true, so a form with no required fields counts as valid. Optional fields
                // never affect the result.
                bool result = true;
                foreach (IField field in Fields)
                {
                    if (field.IsRequired)
                        result &= field.IsValid;
                }
                return result;
            }
        }
    }
}
