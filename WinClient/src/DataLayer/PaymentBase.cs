/*
 * Keeps the local payment list in memory and persists it with BinaryFormatter to db\PDbase.dat.
 * The constructor loads the file through a type-restricting binder. It then checks each record's
 * signature against PersonData's password hash and drops and re-saves any record that fails.
 * AddPayment and Update sign records before saving, so every record written can pass that check on
 * the next load. Each change rewrites the whole file and then raises OnPaymentCountChange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using pelranix;
using WinClient.Core;
using WinClient.Helpers;

namespace WinClient.DataLayer
{
    public class PaymentBase : IPaymentBase
    {
        /// <summary>
        /// The path is fixed from the current directory when the object is built. If the db folder
        /// does not exist, FileStream throws when saving.
        /// </summary>
        private readonly string _path = Environment.CurrentDirectory + @"\db\PDbase.dat";
        private List<PaymentDto> _payments = new List<PaymentDto>();

        public event EventHandler OnPaymentCountChange;

        public PaymentBase()
        {
            Deserialize();
            
            if (OnPaymentCountChange != null)
                OnPaymentCountChange(this, new EventArgs());
        }

        /// <summary>
        /// This returns the live list, not a copy. Changes made through it are neither signed nor
        /// saved until Update runs.
        /// </summary>
        public List<PaymentDto> Payments
        {
            get { return _payments; }
        }

        public void AddPayment(PaymentDto payment)
        {
            try
            {
                // Signing must come before Serialize, because the stored signature is what
                // Deserialize checks on the next start.
                payment.Sign = PaymentSigner.GetSign(payment, PersonData.Data.PasswordMD5);

                _payments.Add(payment);
                Serialize();
                if (OnPaymentCountChange != null)
                    OnPaymentCountChange(this, new EventArgs());
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog("PaymentBase.AddPayment(PaymentDto payment)", exc);
                // The exception is rethrown after logging. If Serialize fails, the payment stays
                // in the in-memory list even though the file was not updated.
                throw;
            }
        }

        public void Update(List<PaymentDto> payments)
        {
            try
            {
                // When the caller passes the Payments list itself, matching is skipped and the
                // list is only saved as it is, and the event is raised.
                if (payments != _payments)
                {
                    foreach (PaymentDto payment in payments)
                    {
                        // Records are matched by TransactionNumber. An incoming payment with no
                        // match is ignored rather than added. If the stored list has duplicates,
                        // only the first match is replaced.
                        var pmt = _payments.FirstOrDefault(p => p.TransactionNumber == payment.TransactionNumber);
                        if (pmt != null)
                        {
                            // The incoming object is signed and then replaces the stored one at
                            // the same index.
                            payment.Sign = PaymentSigner.GetSign(payment, PersonData.Data.PasswordMD5);

                            var idx = _payments.IndexOf(pmt);
                            _payments[idx] = payment;
                        }
                    }
                }
                Serialize();
                if(OnPaymentCountChange != null)
                    OnPaymentCountChange(this, new EventArgs());
            }
            catch(Exception exc)
            {
                Logs.AddToExceptionLog("PaymentBase.UpdatePayment(...)", exc);
                throw;
            }
        }

        public void Update( PaymentDto payment )
        {
            var pays = new List<PaymentDto>{payment};
            Update(pays);
        }

        public int NotSendingCount
        {
            // This counts records in Process status, which AllStatuses labels "Отправляется".
            get { return _payments.Count(x => x.Status == PaymentStatus.Process); }
        }

        /// <summary>
        /// Returns the first record with the same service, account and exact AmountFrom, or null
        /// when none matches.
        /// </summary>
        public PaymentDto GetTally(string serviceId, string accountNumber, decimal amountFrom)
        {
            return _payments.FirstOrDefault(x => x.ServiceID == serviceId && x.AccountNumber == accountNumber && x.AmountFrom == amountFrom);
        }

        private void Serialize()
        {
            FileStream s = null;
            try
            {
                var binaryFmt = new BinaryFormatter();
                // FileMode.Create truncates any existing file, so the full list is written fresh
                // each time.
                s = new FileStream(_path, FileMode.Create, FileAccess.Write);
                binaryFmt.Serialize(s, _payments);
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog("PaymentBase.Serialize()", exc);
                throw;
            }
            finally
            {
                if (s != null) s.Close();
            }
        }

        private void Deserialize()
        {
            // If there is no file, the list stays empty.
            if (!File.Exists(_path))
                return;

            FileStream s = null;

            var errorPaymentList = new List<long>{};
            try
            {
                var binaryFmt = new BinaryFormatter();
                binaryFmt.Binder = new PaymentListBinder();
                s = new FileStream(_path, FileMode.Open, FileAccess.Read);
                _payments = (List<PaymentDto>)binaryFmt.Deserialize(s);
                // Transaction numbers with failing signatures are only collected here. Deletion
                // happens after the read stream is closed, because DeletePayments rewrites this
                // same file.
                errorPaymentList.AddRange(_payments.Where(p => !PaymentSigner.IsValidSign(p, p.Sign, PersonData.Data.PasswordMD5)).Select(p => p.TransactionNumber));
            }
            catch (Exception exc)
            {
                // The error is logged but not rethrown. If reading fails before the assignment,
                // _payments keeps its initial empty list.
                Logs.AddToExceptionLog("PaymentBase.Deserialize()", exc);
            }
            finally
            {
                if (s != null) s.Close();
            }

            if(errorPaymentList.Count != 0)
                DeletePayments(errorPaymentList.ToArray());
        }

        private void DeletePayments(IEnumerable<long> arr)
        {
            try
            {
                foreach (long item in arr)
                {
                    // For example, the list [5, 9] removes the first record numbered 5, then the
                    // first numbered 9, and the file is saved once.
                    var payment = _payments.First(el => el.TransactionNumber == item);
                    if (payment != null)
                        _payments.Remove(payment);
                } 

                Serialize();
                if (OnPaymentCountChange != null)
                    OnPaymentCountChange(null, null);
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog("PaymentBase.Delete_Payments(long[] arr)", exc);
            }
        }

        /// <summary>
        /// Resolves each type named in the stream and throws SerializationException for any type
        /// that IsAllowed rejects. That exception aborts the whole load.
        /// </summary>
        private sealed class PaymentListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type: " + typeName);
            }

            /// <summary>
            /// Arrays are checked by their element type. A generic type passes only if its
            /// definition is List&lt;&gt;, Nullable&lt;&gt; or comes from PaymentDto's assembly,
            /// and every type argument also passes. For example, List&lt;PaymentDto&gt; passes,
            /// while Dictionary&lt;string,int&gt; is rejected. A non-generic type passes only if it
            /// comes from that assembly or is a primitive, enum, string, decimal, DateTime,
            /// TimeSpan or Guid.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type == null)
                    return false;
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    Type def = type.GetGenericTypeDefinition();
                    if (def != typeof(List<>) && def != typeof(Nullable<>) && def.Assembly != typeof(PaymentDto).Assembly)
                        return false;
                    return type.GetGenericArguments().All(IsAllowed);
                }
                return type.Assembly == typeof(PaymentDto).Assembly
                    || type.IsPrimitive
                    || type.IsEnum
                    || type == typeof(string)
                    || type == typeof(decimal)
                    || type == typeof(DateTime)
                    || type == typeof(TimeSpan)
                    || type == typeof(Guid);
            }
        }
    }
}
