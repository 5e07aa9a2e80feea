/*
 * Defines the request and response messages that a terminal and a server exchange, one pair per
 * operation. For most operations an abstract base derived from BaseDTO fixes the RequestType code
 * string, such as "12.0" or "35.0", and an empty ExtensionData. A Request_ subclass and a
 * Response_ subclass then add payload properties and override IsValid. Instances hold no shared
 * state: they are plain property bags filled through a constructor or setters, and IsValid reads
 * the properties at the moment it is called, so it should be checked only after every property is
 * assigned. Request checks mostly require a nonzero terminal number, while response checks at most
 * require the payload collection or key string to be present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// ТО для запроса Топ-5 провайдеров
    /// </summary>
    public class Request_Top5Prov : Top5Prov
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        /// <summary>
        /// The parameterless constructor leaves TerminalID at 0, so the object fails IsValid until
        /// TerminalID is assigned.
        /// </summary>
        public Request_Top5Prov() : base() { }
        public Request_Top5Prov(long terminal_id) : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The check is equality with 0, not a range. A TerminalID of -5 passes just as 42 does;
        /// only an unset or explicitly zero number is rejected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ТО для ответа Топ-5 провайдеров
    /// </summary>
    public class Response_Top5Prov : Top5Prov
    {
        /// <summary>
        /// ID 1-го провайдера
        /// </summary>
        [SignedMember]
        public long? Top1 { get; set; }
        /// <summary>
        /// ID 2-го провайдера
        /// </summary>
        [SignedMember]
        public long? Top2 { get; set; }
        /// <summary>
        /// ID 3-го провайдера
        /// </summary>
        [SignedMember]
        public long? Top3 { get; set; }
        /// <summary>
        /// ID 4-го провайдера
        /// </summary>
        [SignedMember]
        public long? Top4 { get; set; }
        /// <summary>
        /// ID 5-го провайдера
        /// </summary>
        [SignedMember]
        public long? Top5 { get; set; }

        /// <summary>
        /// All five slots stay null with this constructor, and IsValid still reports true for such
        /// an empty response.
        /// </summary>
        public Response_Top5Prov() : base() { }
        /// <summary>
        /// The arguments map to the slots in order, so the first argument becomes Top1 and the
        /// fifth becomes Top5. Passing null for any of them leaves a gap in the ranking.
        /// </summary>
        public Response_Top5Prov(long? top1, long? top2, long? top3, long? top4, long? top5)
            : base()
        {
            Top1 = top1;
            Top2 = top2;
            Top3 = top3;
            Top4 = top4;
            Top5 = top5;
        }

        /// <summary>
        /// This is always true, so a response with gaps, for example Top1 = 10, Top2 = null, Top3 =
        /// 12, is accepted as it stands. Any code that reads the five slots must handle null in
        /// each one itself.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class ServerDateTime : BaseDTO
    {
        /// <summary>
        /// The code "12.0" names this operation. The request and response subclasses both inherit
        /// it, so a request and its reply carry the same code and can be matched by it.
        /// </summary>
        public override string RequestType
        {
            get { return "12.0"; }
        }

        /// <summary>
        /// No extension payload is carried for this operation. The two subclasses inherit this
        /// empty value, and so does ServerDateTime2, which overrides only the code.
        /// </summary>
        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// The protected constructor lets only subclasses build instances, so every concrete
        /// message of this operation is either the request or the response type.
        /// </summary>
        protected ServerDateTime() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_ServerDateTime : ServerDateTime
    {
        public Request_ServerDateTime() : base() { }

        /// <summary>
        /// The request carries no properties of its own, so there is nothing to check and it is
        /// always valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_ServerDateTime : ServerDateTime
    {
        //Текущие Дата и Время на сервере
        public DateTime Answer { get; set; }

        /// <summary>
        /// With this constructor Answer keeps default(DateTime), which equals DateTime.MinValue,
        /// and IsValid does not reject that value.
        /// </summary>
        public Response_ServerDateTime() : base() { }
        /// <summary>
        /// The server time is stored exactly as passed. Its Kind is not converted here, so the
        /// receiver sees whatever local or UTC value the sender chose.
        /// </summary>
        public Response_ServerDateTime(DateTime sdt) 
            : base()
        {
            Answer = sdt;
        }

        /// <summary>
        /// This is always true, even when Answer was never set. A receiver that needs a real time
        /// has to test Answer against DateTime.MinValue itself.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class ServerDateTime2 : ServerDateTime
    {
        /// <summary>
        /// This override changes only the code, to "12.1". ExtensionData still comes from
        /// ServerDateTime, so changing that base changes both operations at once.
        /// </summary>
        public override string RequestType
        {
            get { return "12.1"; }
        }

        /// <summary>
        /// The protected constructor chains to ServerDateTime's constructor, which is itself
        /// protected. Only the two subclasses below can instantiate this pair.
        /// </summary>
        protected ServerDateTime2() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_ServerDateTime2 : ServerDateTime2
    {
        public Request_ServerDateTime2() : base() { }

        /// <summary>
        /// Like the "12.0" request, this one has no payload and is always valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_ServerDateTime2 : ServerDateTime2
    {
        //Текущие Дата и Время на сервере
        public DateTime Answer { get; set; }

        /// <summary>
        /// Answer stays at DateTime.MinValue until it is set, and nothing in IsValid detects that.
        /// </summary>
        public Response_ServerDateTime2() : base() { }
        /// <summary>
        /// This constructor has the same shape as the "12.0" response. The two types differ only by
        /// the inherited code "12.1".
        /// </summary>
        public Response_ServerDateTime2(DateTime sdt) 
            : base()
        {
            Answer = sdt;
        }

        /// <summary>
        /// This is always true, so an unset Answer of DateTime.MinValue still passes.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class InterfaceTheme : BaseDTO
    {
        /// <summary>
        /// The code "13.0" is shared by the theme request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "13.0"; }
        }

        /// <summary>
        /// The extension data is empty for this operation, as it is for every other base in this
        /// file.
        /// </summary>
        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected InterfaceTheme() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_InterfaceTheme : InterfaceTheme
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_InterfaceTheme() : base() { }
        /// <summary>
        /// The terminal number is stored without checks, and validation happens only when IsValid
        /// is read.
        /// </summary>
        public Request_InterfaceTheme(long terminal_id) 
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The request is valid only with a nonzero TerminalID, so a request built with the
        /// parameterless constructor fails until the number is set.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_InterfaceTheme : InterfaceTheme
    {
        /// <summary>
        /// Тема интрефейса терминала
        /// </summary>
        [SignedMember]
        public int? Answer { get; set; }

        /// <summary>
        /// Answer starts as null, and IsValid accepts that, so "no theme" is a valid reply.
        /// </summary>
        public Response_InterfaceTheme() : base() { }
        /// <summary>
        /// Answer is an int?, so passing null means the server has no theme to report. A number
        /// such as 3 is stored as it is.
        /// </summary>
        public Response_InterfaceTheme(int? a) 
            : base()
        {
            Answer = a;
        }

        /// <summary>
        /// This is always true. Unlike the Request_Banners check, a theme of 0 or null is not
        /// rejected here.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class BanProviders : BaseDTO
    {
        /// <summary>
        /// The code "14.0" is shared by the banned-providers request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "14.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected BanProviders() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_BanProviders : BanProviders
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_BanProviders() : base() { }
        public Request_BanProviders(long terminalid) : base()
        {
            TerminalID = terminalid;
        }

        /// <summary>
        /// A TerminalID of 0 makes the request invalid; any other value, negative ones included,
        /// passes.
        /// </summary>
        public override bool IsValid
        {
            get 
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_BanProviders : BanProviders
    {
        /// <summary>
        /// Список Номеров запрещенных провайдеров
        /// </summary>
        public string[] Answer { get; set; }

        public Response_BanProviders() : base() { }
        /// <summary>
        /// The array reference is kept as passed, and no copy is made in this constructor.
        /// </summary>
        public Response_BanProviders(string[] dct) : base()
        {
            Answer = dct;
        }

        /// <summary>
        /// Only a null Answer fails. An empty array of length 0 passes, so "no banned providers"
        /// has to be sent as an empty array, not as null. Answer carries no SignedMember attribute,
        /// unlike the payloads of most other responses here.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Answer == null)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class BankPaymentResult : BaseDTO
    {
        /// <summary>
        /// The code "15.0" is shared by the bank-payment-result request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "15.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }
        
        protected BankPaymentResult() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_BankPaymentResult : BankPaymentResult
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }
        /// <summary>
        /// Номер транзакции из БД сервера
        /// </summary>
        [SignedMember]
        public long TransactionNumber { get; set; }

        public Request_BankPaymentResult() : base() { }
        /// <summary>
        /// The arguments are the terminal and the server-side transaction number, in that order.
        /// Swapping them still passes IsValid as long as both are nonzero.
        /// </summary>
        public Request_BankPaymentResult(long terminalid, long transaction_number)
            : base()
        {
            TerminalID = terminalid;
            TransactionNumber = transaction_number;
        }

        /// <summary>
        /// Both numbers must be nonzero. For example, TerminalID 7 with TransactionNumber 0 fails
        /// on the second operand, and 0 with 123 fails on the first.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0 || TransactionNumber == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_BankPaymentResult : BankPaymentResult
    {
        /// <summary>
        /// Результат
        /// </summary>
        public int Answer { get; set; }

        /// <summary>
        /// Answer stays 0 with this constructor.
        /// </summary>
        public Response_BankPaymentResult() : base() { }
        public Response_BankPaymentResult(int result)
            : base()
        {
            Answer = result;
        }

        /// <summary>
        /// This is always true, so IsValid cannot tell an unset result of 0 from a deliberate 0.
        /// Answer also has no SignedMember attribute.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class CheckDuplicateResult : BaseDTO
    {
        /// <summary>
        /// The code "16.0" is shared by the duplicate-check request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "16.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected CheckDuplicateResult() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_CheckDuplicateResult : CheckDuplicateResult
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }
        /// <summary>
        /// Номер квитанции
        /// </summary>
        [SignedMember]
        public long? ReceiptNumber { get; set; }
        /// <summary>
        /// Дата платежа
        /// </summary>
        [SignedMember]
        public DateTime PaymentDate { get; set; }
        /// <summary>
        /// Номер телефона, для REST
        /// </summary>
        [SignedMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// With this constructor PaymentDate stays DateTime.MinValue, so the request stays invalid
        /// until a date is assigned.
        /// </summary>
        public Request_CheckDuplicateResult() : base() { }
        /// <summary>
        /// The constructor's parameter order (terminal, date, receipt, phone) differs from the
        /// property order, which matters for positional calls.
        /// </summary>
        public Request_CheckDuplicateResult(long terminal_id, DateTime paymentDate, long? receiptNumber, string phoneNumber)
            : base()
        {
            TerminalID = terminal_id;
            PaymentDate = paymentDate;
            ReceiptNumber = receiptNumber;
            PhoneNumber = phoneNumber;
        }

        /// <summary>
        /// The request needs a terminal, a set date and at least one lookup key: either the receipt
        /// number or a non-empty phone number.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // For example, TerminalID 5 with a valid date, ReceiptNumber null and PhoneNumber
                // "" is rejected. The same request with ReceiptNumber 0 passes, because HasValue
                // is true even for 0.
                if (TerminalID == 0 || PaymentDate == DateTime.MinValue || (!ReceiptNumber.HasValue && String.IsNullOrEmpty(PhoneNumber)))
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_CheckDuplicateResult : CheckDuplicateResult
    {
        /// <summary>
        /// Список ID БД и Время - у транзакций с совпадающими параметрам (для REST - пустой, если дублей не нашли)
        /// </summary>
        public Dictionary<int, string> Answer { get; set; }

        /// <summary>
        /// Answer stays null here, and IsValid does not object to that.
        /// </summary>
        public Response_CheckDuplicateResult() : base() { }
        /// <summary>
        /// The dictionary maps an int key to a string value, and the reference is kept as passed.
        /// An empty dictionary is a distinct reply from null.
        /// </summary>
        public Response_CheckDuplicateResult(Dictionary<int, string> result)
            : base()
        {
            Answer = result;
        }

        /// <summary>
        /// This is always true whether Answer is null, empty or filled. Answer also has no
        /// SignedMember attribute.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ для методов получения провайдеров от терминалов b v.4.x (для получения провайдеров с доп. полями - 17.1, для получения галочки комиссии 17.2)
    /// </summary>
    public abstract class CustomProviders : BaseDTO
    {
        /// <summary>
        /// The code "17.0" belongs to this base only. CustomProvidersMF ("17.1") and
        /// CustomProvidersMF2 ("17.2") derive directly from BaseDTO, not from this class, so they
        /// share no overrides with it.
        /// </summary>
        public override string RequestType
        {
            get { return "17.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected CustomProviders() { }
    }

    /// <summary>
    /// запрос для методов получения провайдеров от терминалов b v.4.x
    /// </summary>
    public class Request_CustomProviders : CustomProviders
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_CustomProviders() : base() { }
        public Request_CustomProviders(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// A TerminalID of 0 is the only rejected value.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_CustomProviders : CustomProviders
    {
        /// <summary>
        /// Список провайдеров
        /// </summary>
        [SignedMember]
        public IList<CustomProviderCS> Answer { get; set; }

        public Response_CustomProviders() : base() { }
        /// <summary>
        /// The list reference is stored directly. Changes the caller makes to it afterwards are
        /// visible through Answer.
        /// </summary>
        public Response_CustomProviders(IList<CustomProviderCS> list)
            : base()
        {
            Answer = list;
        }

        /// <summary>
        /// A null list fails, while an empty list of 0 providers passes, so an empty result must be
        /// sent as an empty collection.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Answer == null)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ для c методов получения провайдеров от терминалов b v.5.2 с доп. полями
    /// </summary>
    public abstract class CustomProvidersMF : BaseDTO
    {
        /// <summary>
        /// The code "17.1" identifies the provider list that uses the CustomProviderMF item type.
        /// </summary>
        public override string RequestType
        {
            get { return "17.1"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected CustomProvidersMF() { }
    }

    /// <summary>
    /// запрос для c методов получения провайдеров от терминалов b v.5.2 с доп. полями
    /// </summary>
    public class Request_CustomProvidersMF : CustomProvidersMF
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_CustomProvidersMF() : base() { }
        public Request_CustomProvidersMF(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// This check is identical to the one in Request_CustomProviders: the terminal number must
        /// be nonzero.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_CustomProvidersMF : CustomProvidersMF
    {
        /// <summary>
        /// Список провайдеров
        /// </summary>
        [SignedMember]
        public IList<CustomProviderMF> Answer { get; set; }

        public Response_CustomProvidersMF() : base() { }
        public Response_CustomProvidersMF(IList<CustomProviderMF> list)
            : base()
        {
            Answer = list;
        }

        /// <summary>
        /// Only null is rejected. Entries inside the list are not inspected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Answer == null)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class CustomProvidersMF2 : BaseDTO
    {
        /// <summary>
        /// The code "17.2" identifies the provider list that uses the CustomProviderMF2 item type.
        /// </summary>
        public override string RequestType
        {
            get { return "17.2"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected CustomProvidersMF2() { }
    }

    /// <summary>
    /// запрос для c методов получения провайдеров от терминалов b v.5.2 с доп. полями
    /// </summary>
    public class Request_CustomProvidersMF2 : CustomProvidersMF2
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_CustomProvidersMF2() : base() { }
        public Request_CustomProvidersMF2(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The terminal number must be nonzero; nothing else is carried by the request.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ для методов получения провайдеров от терминалов
    /// </summary>
    public class Response_CustomProvidersMF2 : CustomProvidersMF2
    {
        /// <summary>
        /// Список провайдеров
        /// </summary>
        [SignedMember]
        public IList<CustomProviderMF2> Answer { get; set; }

        public Response_CustomProvidersMF2() : base() { }
        public Response_CustomProvidersMF2(IList<CustomProviderMF2> list)
            : base()
        {
            Answer = list;
        }

        /// <summary>
        /// A null list fails and an empty one passes, the same rule as for the "17.0" and "17.1"
        /// responses.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Answer == null)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class OnlineCheckNumberMode : BaseDTO
    {
        /// <summary>
        /// The code "19.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "19.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected OnlineCheckNumberMode() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_OnlineCheckNumberMode : OnlineCheckNumberMode
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_OnlineCheckNumberMode() : base() { }
        public Request_OnlineCheckNumberMode(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The request is valid with any nonzero TerminalID.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_OnlineCheckNumberMode : OnlineCheckNumberMode
    {
        /// <summary>
        /// Список провайдеров
        /// </summary>
        [SignedMember]
        public IDictionary<long, bool> Answer { get; set; }

        public Response_OnlineCheckNumberMode() : base() { }
        /// <summary>
        /// The dictionary is keyed by long with a bool value, and the reference is stored as
        /// passed.
        /// </summary>
        public Response_OnlineCheckNumberMode(IDictionary<long, bool> list)
            : base()
        {
            Answer = list;
        }

        /// <summary>
        /// A null dictionary fails and an empty one passes. Duplicate keys cannot occur, because
        /// IDictionary rejects them when the dictionary is filled.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Answer == null)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class ParamsTasks : BaseDTO
    {
        /// <summary>
        /// The code "20.0" is shared by the task-parameters request and response. The base is named
        /// ParamsTasks, while its subclasses are named ParamsTask.
        /// </summary>
        public override string RequestType
        {
            get { return "20.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected ParamsTasks() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_ParamsTask : ParamsTasks
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_ParamsTask() : base() { }
        public Request_ParamsTask(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The request is invalid only when TerminalID is 0.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_ParamsTask : ParamsTasks
    {
        /// <summary>
        /// Список параметров задач
        /// </summary>
        [SignedMember]
        public IList<ParamsTaskItem> Answer { get; set; }

        public Response_ParamsTask() : base() { }
        public Response_ParamsTask(IList<ParamsTaskItem> list)
            : base()
        {
            Answer = list;
        }

        /// <summary>
        /// A null list fails, and the ParamsTaskItem entries are not inspected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Answer == null)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class Banners : BaseDTO
    {
        /// <summary>
        /// The code "21.0" identifies the banner-list operation. BannersBinding uses the separate
        /// code "26.0" but takes the same request fields.
        /// </summary>
        public override string RequestType
        {
            get { return "21.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected Banners() { }
    }

    /// <summary>
    /// запрос, чтобы получить список баннеров в текущей теме
    /// </summary>
    public class Request_Banners : Banners
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }
        /// <summary>
        /// Тема интерфейса
        /// </summary>
        [SignedMember]
        public int Theme { get; set; }

        public Request_Banners() : base() { }
        /// <summary>
        /// The constructor takes both the terminal number and the theme, and both are needed for
        /// IsValid to pass.
        /// </summary>
        public Request_Banners(long terminal_id, int theme)
            : base()
        {
            TerminalID = terminal_id;
            Theme = theme;
        }

        public override bool IsValid
        {
            get
            {
                // Both fields must be nonzero. For example, TerminalID 12 with Theme 0 fails, so a
                // request built with the parameterless constructor needs both values set.
                if (TerminalID == 0 || Theme == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ, т.е. список
    /// </summary>
    public class Response_Banners : Banners
    {
        /// <summary>
        /// Список баннеров (ID из БД и текст)
        /// </summary>
        [SignedMember]
        public Dictionary<int, string> Bans { get; set; }
        /// <summary>
        /// GUID - важен для синхронизации, чтобы при не совпадении с GUID на терминале, терминал перезапросил список баннеров
        /// </summary>
        [SignedMember]
        public string GUID { get; set; }

        public Response_Banners() : base() { }
        /// <summary>
        /// The banners dictionary and the GUID string are stored as passed, with no link checked
        /// between them.
        /// </summary>
        public Response_Banners(Dictionary<int, string> banners, string guid)
            : base()
        {
            Bans = banners;
            GUID = guid;
        }

        /// <summary>
        /// Only the GUID is checked. A response with Bans = null and GUID "abc" is valid, while one
        /// with a full Bans dictionary and an empty GUID "" is rejected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (String.IsNullOrEmpty(GUID))
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class Weather : BaseDTO
    {
        /// <summary>
        /// The code "22.0" is shared by the weather request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "22.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected Weather() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_Weather : Weather
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_Weather() : base() { }
        public Request_Weather(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The request is invalid only for a TerminalID of 0.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_Weather : Weather
    {
        /// <summary>
        /// XML - строка содержащая текущие параметры прогноза дня
        /// </summary>
        [SignedMember]
        public string Xml { get; set; }

        public Response_Weather() : base() { }
        public Response_Weather(string xml)
            : base()
        {
            Xml = xml;
        }

        /// <summary>
        /// This is always true. The Xml string is neither parsed nor tested for null here, so
        /// malformed or empty content passes.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class WhiteList : BaseDTO
    {
        /// <summary>
        /// The code "23.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "23.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected WhiteList() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_WhiteList : WhiteList
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_WhiteList() : base() { }
        public Request_WhiteList(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// The only check is a nonzero TerminalID.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_WhiteList : WhiteList
    {
        /// <summary>
        /// Список проверенных O!-счетов
        /// </summary>
        [SignedMember]
        public string[] AccountNumbers { get; set; }

        public Response_WhiteList() : base() { }
        public Response_WhiteList(string[] numbers)
            : base()
        {
            AccountNumbers = numbers;
        }

        /// <summary>
        /// This is always true, so AccountNumbers may be null or empty and the response still
        /// passes.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class PaymentStateList : BaseDTO
    {
        /// <summary>
        /// The code "24.0" is shared by the payment-state request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "24.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected PaymentStateList() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_PaymentStateList : PaymentStateList
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }
        /// <summary>
        /// Список ID транзакций из БД
        /// </summary>
        [SignedMember]
        public long[] Transactions { get; set; }

        public Request_PaymentStateList(): base() { }
        /// <summary>
        /// The transaction array is stored as the same reference, with no copy made here.
        /// </summary>
        public Request_PaymentStateList(long terminal_id, long[] transactions) 
            : base()
        {
            TerminalID = terminal_id;
            Transactions = transactions;
        }

        /// <summary>
        /// The request needs a terminal and at least one transaction ID to ask about.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                // Count() here is LINQ's Enumerable.Count, which is why System.Linq is imported.
                // The null test comes first so that Count() is never called on null. new long[0]
                // fails, and new long[] { 77 } passes.
                if (Transactions == null || Transactions.Count() == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_PaymentStateList : PaymentStateList
    {
        /// <summary>
        /// Список ID транзакций, которые зарегистрированы и не подтверждены\отменены
        /// </summary>
        [SignedMember]
        public long[] RegisteredTransactions { get; set; }

        public Response_PaymentStateList() : base() { }
        public Response_PaymentStateList(long[] transactions)
            : base()
        {
            RegisteredTransactions = transactions;
        }

        /// <summary>
        /// This is always true, so RegisteredTransactions may be null or empty. An empty array and
        /// null both mean no listed transactions, and IsValid treats them alike.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class ProviderTroublesList : BaseDTO
    {
        /// <summary>
        /// The code "25.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "25.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected ProviderTroublesList() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_ProviderTroublesList : ProviderTroublesList
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_ProviderTroublesList() : base() { }
        public Request_ProviderTroublesList(long terminal_id)
            : base()
        {
            TerminalID = terminal_id;
        }

        /// <summary>
        /// A TerminalID of 0 is rejected; every other value passes.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_ProviderTroublesList : ProviderTroublesList
    {
        /// <summary>
        /// Список ID проблемных провайдеров
        /// </summary>
        [SignedMember]
        public string[] Services { get; set; }

        public Response_ProviderTroublesList() : base() { }
        public Response_ProviderTroublesList(string[] services)
            : base()
        {
            Services = services;
        }

        /// <summary>
        /// This is always true, so Services may be null.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// запрос к серверу и ответ
    /// </summary>
    public abstract class BannersBinding : BaseDTO
    {
        /// <summary>
        /// The code "26.0" is separate from Banners ("21.0"), although the request carries the same
        /// terminal and theme fields.
        /// </summary>
        public override string RequestType
        {
            get { return "26.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }

        protected BannersBinding() { }
    }

    /// <summary>
    /// запрос
    /// </summary>
    public class Request_BannersBinding : BannersBinding
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }
        /// <summary>
        /// Тема интерфейса
        /// </summary>
        [SignedMember]
        public int Theme { get; set; }

        public Request_BannersBinding() : base() { }
        public Request_BannersBinding(long terminal_id, int theme)
            : base()
        {
            TerminalID = terminal_id;
            Theme = theme;
        }

        /// <summary>
        /// This has the same rule as Request_Banners: TerminalID and Theme must both be nonzero.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0 || Theme == 0)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// ответ
    /// </summary>
    public class Response_BannersBinding : BannersBinding
    {
        /// <summary>
        /// Таблица привязки, где Key - Код провайдера, Value - новый код провайдера
        /// </summary>
        [SignedMember]
        public Dictionary<long, long> Bindings { get; set; }

        public Response_BannersBinding() : base() { }
        /// <summary>
        /// The key-to-value table is stored as passed, and nothing checks for entries that map a
        /// code to itself or form chains.
        /// </summary>
        public Response_BannersBinding(Dictionary<long, long> bindings) 
            : base()
        {
            Bindings = bindings;
        }

        /// <summary>
        /// This is always true, so Bindings may be null or empty.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class SlotLotoGetPinCode : BaseDTO
    {
        /// <summary>
        /// The code "27.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "27.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected SlotLotoGetPinCode()
        {
        }
    }

    /// <summary>
    /// Запрос
    /// </summary>
    public class Request_SlotLotoGetPinCode : SlotLotoGetPinCode
    {
        /// <summary>
        /// Номер телефона КОДА ПОЛЬЗОВАТЕЛЯ
        /// </summary>
        [SignedMember]
        public string PhoneNumber { get; set; }

        public Request_SlotLotoGetPinCode()
            : base()
        {
        }

        public Request_SlotLotoGetPinCode(string phoneNumber)
            : base()
        {
            PhoneNumber = phoneNumber;
        }

        /// <summary>
        /// The request is keyed only by the phone-number string, and no terminal number is
        /// involved.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // A null or "" PhoneNumber fails. Its format is not checked, so any non-empty
                // string passes.
                if (string.IsNullOrEmpty(PhoneNumber))
                    return false;

                return true;
            }
        }
    }

    /// <summary>
    /// This carries only the Success flag for the "27.0" operation.
    /// </summary>
    public class Response_SlotLotoGetPinCode : SlotLotoGetPinCode
    {
        /// <summary>
        /// Success defaults to false, so a response made with the parameterless constructor reports
        /// failure.
        /// </summary>
        [SignedMember]
        public bool Success { get; set; }

        public Response_SlotLotoGetPinCode()
            : base()
        {
        }

        public Response_SlotLotoGetPinCode(bool success)
            : base()
        {
            Success = success;
        }

        /// <summary>
        /// This is always true, since a bool has no invalid value.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class SlotLotoCheckUser : BaseDTO
    {
        /// <summary>
        /// The code "28.0" is shared by the user-check request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "28.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected SlotLotoCheckUser()
        {
        }
    }

    /// <summary>
    /// Проверяет валидность данных для доступа к сайту SlotLoto
    /// </summary>
    public class Request_SlotLotoCheckUser : SlotLotoCheckUser
    {
        /// <summary>
        /// Номер телефона КОДА ПОЛЬЗОВАТЕЛЯ
        /// </summary>
        [SignedMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Pin код
        /// </summary>
        [SignedMember]
        public string PinCode { get; set; }

        public Request_SlotLotoCheckUser()
            : base()
        {
        }

        public Request_SlotLotoCheckUser(string phoneNumber, string pinCode)
            : base()
        {
            PhoneNumber = phoneNumber;
            PinCode = pinCode;
        }

        /// <summary>
        /// Both strings must be non-empty. A request with PhoneNumber set and PinCode "" is
        /// rejected.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (String.IsNullOrEmpty(PhoneNumber) ||
                    String.IsNullOrEmpty(PinCode))
                    return false;

                return true;
            }
        }
    }

    /// <summary>
    /// Результат проверки пользователя на SlotLoto
    /// </summary>
    public class Response_SlotLotoCheckUser : SlotLotoCheckUser
    {
        /// <summary>
        /// Результат проверки на валидность PinCode
        /// true - прошел веррификацию
        /// </summary>
        [SignedMember]
        public bool Success { get; set; }

        public Response_SlotLotoCheckUser()
            : base()
        {
        }

        /// <summary>
        /// The flag passed here is the server's verdict. true means the PIN passed the check
        /// described on Success.
        /// </summary>
        public Response_SlotLotoCheckUser(bool success)
            : base()
        {
            Success = success;
        }

        /// <summary>
        /// This is always true, whatever Success holds.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class SlotLotoGetMoney : BaseDTO
    {
        /// <summary>
        /// The code "29.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "29.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected SlotLotoGetMoney()
        {
        }
    }

    /// <summary>
    /// Запрос
    /// </summary>
    public class Request_SlotLotoGetMoney : SlotLotoGetMoney
    {
        /// <summary>
        /// Номер телефона КОДА ПОЛЬЗОВАТЕЛЯ
        /// </summary>
        [SignedMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Pin код
        /// </summary>
        [SignedMember]
        public string PinCode { get; set; }


        public Request_SlotLotoGetMoney()
            : base()
        {
        }

        /// <summary>
        /// The PIN is stored next to the phone number, although IsValid below reads only the phone
        /// number.
        /// </summary>
        public Request_SlotLotoGetMoney(string phoneNumber, string pinCode)
            : base()
        {
            PhoneNumber = phoneNumber;
            PinCode = pinCode;
        }

        /// <summary>
        /// Only PhoneNumber is checked. A request with PhoneNumber set and PinCode null passes,
        /// unlike Request_SlotLotoCheckUser, which requires both.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (String.IsNullOrEmpty(PhoneNumber))
                    return false;

                return true;
            }
        }
    }

    /// <summary>
    /// This carries the amount as an int.
    /// </summary>
    public class Response_SlotLotoGetMoney : SlotLotoGetMoney
    {
        /// <summary>
        /// Сумма счета на SlotLotto
        /// </summary>
        [SignedMember]
        public int MoneySumm { get; set; }

        /// <summary>
        /// MoneySumm stays 0 with this constructor, and IsValid cannot tell that apart from a real
        /// zero balance.
        /// </summary>
        public Response_SlotLotoGetMoney()
            : base()
        {
        }

        public Response_SlotLotoGetMoney(int summ)
            : base()
        {
            MoneySumm = summ;
        }

        /// <summary>
        /// This is always true, and negative amounts are not rejected.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class SlotLotoAlgorithm : BaseDTO
    {
        /// <summary>
        /// The code "30.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "30.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected SlotLotoAlgorithm()
        {
        }
    }

    /// <summary>
    /// Запрос
    /// </summary>
    public class Request_SlotLotoAlgorithm : SlotLotoAlgorithm
    {

        public Request_SlotLotoAlgorithm()
            : base()
        {
        }

        /// <summary>
        /// The request has no properties, so it is always valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// This carries a flag and two strings for the "30.0" operation.
    /// </summary>
    public class Response_SlotLotoAlgorithm : SlotLotoAlgorithm
    {
        /// <summary>
        /// Может ли работать
        /// </summary>
        [SignedMember]
        public bool MayBeWork { get; set; }

        /// <summary>
        /// Первый алгоритм
        /// </summary>
        [SignedMember]
        public string Algorithm1 { get; set; }

        /// <summary>
        /// Второй алгоритм
        /// </summary>
        [SignedMember]
        public string Algorithm2 { get; set; }

        public Response_SlotLotoAlgorithm()
            : base()
        {
        }

        /// <summary>
        /// The arguments fill MayBeWork, Algorithm1 and Algorithm2 in that order.
        /// </summary>
        public Response_SlotLotoAlgorithm(bool mayBeWork, string alg1, string alg2)
            : base()
        {
            MayBeWork = mayBeWork;
            Algorithm1 = alg1;
            Algorithm2 = alg2;
        }

        /// <summary>
        /// This is always true. Both strings may be null even when MayBeWork is true.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class SendAdvirtisingStatistic : BaseDTO
    {
        /// <summary>
        /// The code "31.0" is shared by the statistics request and response. The base is spelled
        /// SendAdvirtisingStatistic, while the request and response types are spelled
        /// SendAdvertisingStatistic.
        /// </summary>
        public override string RequestType
        {
            get { return "31.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected SendAdvirtisingStatistic()
        {
        }
    }

    /// <summary>
    /// Запрос на передачу статистики пользовательских кликов на банеры
    /// </summary>
    public class Request_SendAdvertisingStatistic : SendAdvirtisingStatistic
    {
        /// <summary>
        /// Список проставленных отметок
        /// </summary>
        [SignedMember]
        public List<AdvertisingStatisticCS> AdvertisingStatisticList { get; set; }


        /// <summary>
        /// The list starts out empty, never null, so a fresh request fails IsValid on the Count
        /// check until at least one entry is added.
        /// </summary>
        public Request_SendAdvertisingStatistic()
            : base()
        {
            AdvertisingStatisticList = new List<AdvertisingStatisticCS>();
        }

        /// <summary>
        /// The null test only matters if a caller assigns null through the setter; otherwise the
        /// Count check decides.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (AdvertisingStatisticList == null)
                    return false;

                // For example, a list with 0 entries is rejected and a list with 3 entries passes.
                // The entries themselves are not inspected.
                if (AdvertisingStatisticList.Count == 0)
                    return false;

                return true;
            }
        }
    }

    /// <summary>
    /// This carries a single bool acknowledgement for the "31.0" operation.
    /// </summary>
    public class Response_SendAdvertisingStatistic : SendAdvirtisingStatistic
    {
        /// <summary>
        /// Answer defaults to false until it is set through the setter or the constructor.
        /// </summary>
        [SignedMember]
        public bool Answer { get; set; }

        public Response_SendAdvertisingStatistic()
            : base()
        {
        }

        public Response_SendAdvertisingStatistic(bool result)
            : base()
        {
            Answer = result;
        }

        /// <summary>
        /// This is always true, whatever Answer holds.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class TerminalActions : BaseDTO
    {
        /// <summary>
        /// The code "32.0" is shared by the terminal-actions request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "32.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected TerminalActions()
        {
        }
    }

    /// <summary>
    /// This carries only the terminal number. Note that the property is spelled TerminalId here,
    /// not TerminalID.
    /// </summary>
    public class Request_TerminalActions : TerminalActions
    {
        /// <summary>
        /// The terminal number is signed like the others, but IsValid below does not read it.
        /// </summary>
        [SignedMember]
        public long TerminalId { get; set; }

        public Request_TerminalActions()
            : base()
        {
        }

        public Request_TerminalActions(long terminalId)
            : base()
        {
            TerminalId = terminalId;
        }

        /// <summary>
        /// This is always true, even for TerminalId 0, unlike most requests in this file, which
        /// reject 0.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    public class Response_TerminalActions : TerminalActions
    {
        /// <summary>
        /// Список ID действий терминала
        /// </summary>
        [SignedMember]
        public string ParamMessage { get; set; }

        public Response_TerminalActions()
            : base()
        {
        }

        /// <summary>
        /// The single string is stored in ParamMessage as it is.
        /// </summary>
        public Response_TerminalActions(string alg1)
            : base()
        {
            ParamMessage = alg1;
        }

        /// <summary>
        /// This is always true. ParamMessage may be null or empty.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class FiscalServerIsWork : BaseDTO
    {
        /// <summary>
        /// The code "33.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "33.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected FiscalServerIsWork()
        {
        }
    }

    /// <summary>
    /// Запрос разрешения на выполнение онлайн-фискализации
    /// </summary>
    public class Request_FiscalServerIsWork : FiscalServerIsWork
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalId { get; set; }

        public Request_FiscalServerIsWork()
            : base()
        {
        }

        public Request_FiscalServerIsWork(long terminalId)
            : base()
        {
            TerminalId = terminalId;
        }

        /// <summary>
        /// This is always true. A TerminalId of 0 is accepted, as in Request_TerminalActions.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// This carries a single bool for the "33.0" operation.
    /// </summary>
    public class Response_FiscalServerIsWork : FiscalServerIsWork
    {
        /// <summary>
        /// Разрешение на действие фискального сервера
        /// </summary>
        [SignedMember]
        public bool IsWorkFiscalServer { get; set; }

        public Response_FiscalServerIsWork()
            : base()
        {
        }

        /// <summary>
        /// The argument is stored in IsWorkFiscalServer. A response made with the parameterless
        /// constructor keeps false.
        /// </summary>
        public Response_FiscalServerIsWork(bool IsWork)
            : base()
        {
            IsWorkFiscalServer = IsWork;
        }

        /// <summary>
        /// This is always true, since the only field is a bool.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class FiscalizationParams : BaseDTO
    {
        /// <summary>
        /// The code "34.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "34.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected FiscalizationParams()
        {
        }
    }

    /// <summary>
    /// This carries only the terminal number, spelled TerminalId.
    /// </summary>
    public class Request_FiscalizationParams : FiscalizationParams
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalId { get; set; }

        public Request_FiscalizationParams()
            : base()
        {
        }

        public Request_FiscalizationParams(long terminalId)
            : base()
        {
            TerminalId = terminalId;
        }

        /// <summary>
        /// This is always true, and TerminalId is not checked.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    public class Response_FiscalizationParams : FiscalizationParams
    {
        /// <summary>
        /// Список параметров фискальризации в xml структуре
        /// </summary>
        [SignedMember]
        public string XmlParams { get; set; }

        public Response_FiscalizationParams()
            : base()
        {
        }

        public Response_FiscalizationParams(string xml)
            : base()
        {
            XmlParams = xml;
        }

        /// <summary>
        /// This is always true. XmlParams is not parsed, so null or malformed XML passes.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }


    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class GetFiscalPayment : BaseDTO
    {
        /// <summary>
        /// The code "35.0" is shared by the fiscal-payment request and response.
        /// </summary>
        public override string RequestType
        {
            get { return "35.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected GetFiscalPayment()
        {
        }
    }

    /// <summary>
    /// Запрос на получение данных платежа для проведения фискализации
    /// </summary>
    public class Request_GetFiscalPayment : GetFiscalPayment
    {
        /// <summary>
        /// Номер терминала
        /// </summary>
        [SignedMember]
        public long TerminalId { get; set; }

        /// <summary>
        /// Номер транзакции
        /// </summary>
        [SignedMember]
        public long Transaction { get; set; }

        /// <summary>
        /// Сумма транзакции
        /// </summary>
        [SignedMember]
        public decimal Sum { get; set; }

        /// <summary>
        /// Кто задал вопрос
        /// </summary>
        [SignedMember]
        public string LoginPerson { get; set; }

        /// <summary>
        /// Если необходимо, то добавляем информацию о доп полях
        /// </summary>
        [SignedMember]
        public string Salt { get; set; }

        /// <summary>
        /// Добавляем в вопрос и подпись
        /// </summary>
        [SignedMember]
        public string Sgn { get; set; }

        /// <summary>
        /// Рассчитывать ли сумму начислений к кошельку клиента
        /// </summary>
        [SignedMember]
        public bool NeedResult { get; set; }

        /// <summary>
        /// This is the strictest check in the file: six of the seven fields must be set, and only
        /// NeedResult is not read.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Each clause rejects one field. TerminalId and Transaction must be nonzero, Sgn,
                // Salt and LoginPerson must be non-empty, and Sum must not be zero. Sum 0.00m
                // equals 0m and fails, while Sum -1m passes, because only zero is tested.
                if ((TerminalId == 0) ||
                    (String.IsNullOrEmpty(Sgn)) ||
                    (String.IsNullOrEmpty(Salt)) ||
                    (Transaction == 0) ||
                    (String.IsNullOrEmpty(LoginPerson)) ||
                    (Sum == (decimal)0)
                    )
                    return false;

                return true;
            }
        }

        /// <summary>
        /// With this constructor all strings are null and the numbers are 0, so the request fails
        /// IsValid until every required field is assigned.
        /// </summary>
        public Request_GetFiscalPayment()
            : base()
        {
        }

        /// <summary>
        /// The parameters follow the property order, except that the argument named sign is stored
        /// in Sgn and login in LoginPerson.
        /// </summary>
        public Request_GetFiscalPayment(long terminal,
                                        long transaction,
                                        decimal sum, 
                                        string login, 
                                        string salt,
                                        string sign,
                                        bool need_result)
            : base()
        {
            TerminalId = terminal;
            Transaction = transaction;
            Sum = sum;
            LoginPerson = login;
            Salt = salt;
            Sgn = sign;
            NeedResult = need_result;
        }
    }

    /// <summary>
    /// Контэйнер для данных получения платежа
    /// </summary>
    public class Response_GetFiscalPayment : GetFiscalPayment
    {
        /// <summary>
        /// This is the only payload here with no SignedMember attribute besides the Answer
        /// properties noted above. It may be null, because IsValid ignores it.
        /// </summary>
        public FiscalContextResult PaymentData { get; set; } 

        public Response_GetFiscalPayment()
            : base()
        {
        }

        public Response_GetFiscalPayment(FiscalContextResult fpd)
            : base()
        {
            PaymentData = fpd;
        }

        /// <summary>
        /// This is always true, even with PaymentData null.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }

    }

    /// <summary>
    /// Запрос к серверу и ответ
    /// </summary>
    public abstract class GetPaymentForTerminalFlag : BaseDTO
    {
        /// <summary>
        /// The code "36.0" is shared by this request and its response.
        /// </summary>
        public override string RequestType
        {
            get { return "36.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        protected GetPaymentForTerminalFlag()
        {
        }
    }
    
    /// <summary>
    /// Запрос разрешения на привязку заказа к терминалу
    /// </summary>
    public class Request_GetPaymentForTerminalFlag : GetPaymentForTerminalFlag
    {
        /// <summary>
        /// ID терминала
        /// </summary>
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_GetPaymentForTerminalFlag()
            : base()
        {
        }

        public Request_GetPaymentForTerminalFlag(long terminalID)
            : base()
        {
            TerminalID = terminalID;
        }

        /// <summary>
        /// The request is invalid only for a TerminalID of 0.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                    return false;

                return true;
            }
        }
    }
    
    /// <summary>
    /// This carries one bool for the "36.0" operation, which is false unless set.
    /// </summary>
    public class Response_GetPaymentForTerminalFlag : GetPaymentForTerminalFlag
    {
        /// <summary>
        /// Флан, что этот терминал привязывает заказ
        /// </summary>
        [SignedMember]
        public bool PaymentForTerminalFlag { get; set; }

        public Response_GetPaymentForTerminalFlag()
            : base()
        {
        }

        public Response_GetPaymentForTerminalFlag(bool paymentForTerminalFlag)
            : base()
        {
            PaymentForTerminalFlag = paymentForTerminalFlag;
        }

        /// <summary>
        /// This is always true, since the only field is a bool.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Запрос к серверу и ответ для метода получения 3-й кнопки
    /// </summary>
    public abstract class GetThirdButton : BaseDTO
    {
        /// <summary>
        /// The code "37.0" and the empty ExtensionData are fixed by this base. Any request or
        /// response type derived from it inherits both.
        /// </summary>
        public override string RequestType
        {
            get { return "37.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The protected constructor means only derived types can create instances of this
        /// operation.
        /// </summary>
        protected GetThirdButton()
        {
        }
    }
}
