/*
 * Defines the wire types of a client-server exchange. Request and Response envelopes each carry a
 * header plus one BaseDTO payload. Every operation is a Request_/Response_ pair under an abstract
 * BaseDTO subclass that fixes its RequestType code. BaseDTO.GetKnownTypes finds the BaseDTO
 * descendants in this assembly, so the data contract serializer can carry any of them in the
 * payload slot. MakeSign builds a digest from a caller-supplied string plus members tagged
 * SignedMember, and each DTO's IsValid reports whether its required fields are filled. Newer
 * protocol versions subclass older DTOs, override the type code and may add signed members.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Runtime.Serialization;
using ClientServer;

namespace DataTransferObjects
{
    #region Request Response Classes

    /// <summary>
    /// Envelope sent to the service: a header with terminal identity and credentials, plus at most
    /// one payload DTO. Both members are body members of the message contract, so the header
    /// travels in the message body alongside the payload.
    /// </summary>
    [MessageContract]
    public class Request
    {
        private RequestHeader header;
        private BaseDTO request;

        public Request()
        {

        }

        /// <summary>
        /// Leaves SubRequest null, so RequestIsEmpty is true until AddSubRequest or the SubRequest
        /// setter supplies a payload.
        /// </summary>
        public Request(RequestHeader head)
        {
            Header = head;
        }

        public Request(RequestHeader head, BaseDTO req)
        {
            Header = head;
            SubRequest = req;
        }

        /// <summary>
        /// Replaces any payload already set; a request holds only one sub-request at a time.
        /// </summary>
        public void AddSubRequest(BaseDTO subReq)
        {
            SubRequest = subReq;
        }

        /// <summary>
        /// True when no payload is attached, as after the parameterless or header-only constructor.
        /// </summary>
        public bool RequestIsEmpty
        {
            get { return SubRequest == null ? true : false; }
        }

        [MessageBodyMember]
        public RequestHeader Header
        {
            get { return header; }
            set { header = value; }
        }

        [MessageBodyMember]
        public BaseDTO SubRequest
        {
            get { return request; }
            set { request = value; }
        }
    }

    /// <summary>
    /// Envelope returned to the client, mirroring Request: a result header and at most one payload
    /// DTO, both serialized as body members.
    /// </summary>
    [MessageContract]
    public class Response
    {
        private BaseDTO response;
        private ResponseHeader header;

        public Response()
        { }

        public Response(ResponseHeader head)
        {
            Header = head;
        }

        public Response(ResponseHeader head, BaseDTO resp)
        {
            Header = head;
            SubResponse = resp;
        }

        [MessageBodyMember]
        public ResponseHeader Header
        {
            get { return header; }
            set { header = value; }
        }

        [MessageBodyMember]
        public BaseDTO SubResponse
        {
            get { return response; }
            set { response = value; }
        }
    }

    #endregion

    #region BaseDTOs

    /// <summary>
    /// Root of every payload type. The KnownType attribute names GetKnownTypes, which the data
    /// contract serializer calls to learn which concrete types may appear where a BaseDTO is
    /// declared, such as Request.SubRequest or Response.SubResponse.
    /// </summary>
    [KnownType("GetKnownTypes")]
    public abstract class BaseDTO : ISelfSigned, IValidateIntegrity, IRequest
    {
        /// <summary>
        /// Filled on the first GetKnownTypes call and reused afterwards, so the assembly scan runs
        /// once per process in the normal case.
        /// </summary>
        private static Type[] knownTypes = null;
        private static Type[] GetKnownTypes()
        {

            if (knownTypes == null)
            {
                // Only the assembly running this code is scanned, so BaseDTO subclasses declared
                // in other assemblies are not returned.
                Assembly asm = Assembly.GetExecutingAssembly();
                Type baseType = typeof(BaseDTO);

                List<Type> result = new List<Type>();

                Type[] arrTypes = asm.GetTypes();
                foreach (Type t in arrTypes)
                {
                    // IsClass admits abstract classes too, so intermediate types such as Pinq or
                    // ProcessPayment are listed alongside the concrete Request_ and Response_
                    // types; interfaces and structs are skipped.
                    if (t.IsClass)
                    {
                        if (IsDev(t, baseType))
                        {
                            result.Add(t);
                        }
                    }
                }
                knownTypes = result.ToArray();
            }
            return knownTypes;
        }

        /// <summary>
        /// Walks the BaseType chain upward and returns true once any ancestor equals based.
        /// Example: Request_Ping21 goes to Request_Ping, then to Pinq, whose base is BaseDTO, so
        /// the result is true after three steps. A class deriving directly from object, or BaseDTO
        /// itself, reaches object and yields false. This keeps BaseDTO out of its own known-type
        /// list.
        /// </summary>
        private static bool IsDev(Type t, Type based)
        {
            if (t.BaseType == based)
            {
                return true;
            }
            else if (t.BaseType == typeof(object))
            {
                return false;
            }
            return IsDev(t.BaseType, based);
        }

        /// <summary>
        /// Holds the signature carried with the DTO. The field is protected and Sign has no
        /// SignedMember tag, so neither feeds into MakeSign, and a stored signature never becomes
        /// an input to its own computation.
        /// </summary>
        protected string sign = null;

        public virtual string Sign
        {
            get { return sign; }
            set { sign = value; }
        }

        /// <summary>
        /// Each concrete DTO decides which members are mandatory. The checks range from always true
        /// to requiring several non-empty strings.
        /// </summary>
        public abstract bool IsValid
        {
            get;
        }

        /// <summary>
        /// Protocol code identifying the operation. It is fixed by each abstract operation class,
        /// for example 2.0 for Pinq, and overridden by versioned subclasses such as Request_Ping21.
        /// </summary>
        [SignedMember]
        public abstract string RequestType
        {
            get;
        }

        /// <summary>
        /// Every subclass here returns an empty string.
        /// </summary>
        [SignedMember]
        public abstract string ExtensionData
        {
            get;
        }

        /// <summary>
        /// Builds the result as an outer Get_MD5 over a concatenation. It starts with Get_MD5 of
        /// the hash argument, then adds one Get_MD5 per SignedMember field value and one per
        /// SignedMember property value or array element. Sender and receiver must use the same hash
        /// string and the same class shape, since adding, removing or reordering signed members
        /// changes the concatenation. Example: for Request_ComissionBlocks, TerminalID 7
        /// contributes Get_MD5("7"), while the untagged PartNumber and BufferSize can change
        /// without affecting the result.
        /// </summary>
        public string MakeSign(string hash)
        {
            // A null hash argument is rejected before any reflection work.
            if (hash == null) throw new ArgumentNullException();
            string sgn = Security.Get_MD5(hash);

            Type t = this.GetType();
            PropertyInfo[] props = t.GetProperties();
            // GetFields and GetProperties return public members only, inherited ones included, so
            // protected or private state never enters the signature.
            FieldInfo[] fields = t.GetFields();
            foreach (var fl in fields)
            {
                var atts = fl.GetCustomAttributes(true);
                foreach (var at in atts)
                {
                    if (at.GetType() == typeof(SignedMemberAttribute))
                    {
                        // A null field contributes nothing. The break leaves the attribute loop
                        // for this field, since one matching tag is enough.
                        if (fl.GetValue(this) == null)
                            break;
                        // If reading or formatting the field throws, that field is silently left
                        // out of the signature.
                        try
                        {
                            string val = fl.GetValue(this).ToString();
                            sgn += Security.Get_MD5(val);
                        }
                        catch { }
                        break;
                    }
                }
            }

            foreach (var p in props)
            {
                var atts = p.GetCustomAttributes(true);

                foreach (var at in atts)
                {
                    if (at.GetType() == typeof(SignedMemberAttribute))
                    {
                        // Only real arrays, such as long[] or byte[], take this path. List and
                        // Dictionary properties are not arrays, so they go to the scalar path
                        // below, where the collection object's ToString is hashed instead of its
                        // elements.
                        if (p.PropertyType.IsArray)
                        {
                            try
                            {
                                var arr = (System.Collections.IEnumerable)p.GetValue(this, null);
                                // Each element is hashed separately, in array order. Example:
                                // States {3, 0} appends Get_MD5("3") and then Get_MD5("0"). A null
                                // array, unlike a null scalar, is not skipped: the literal text
                                // null is hashed in its place.
                                if (arr != null)
                                {
                                    foreach (var item in arr)
                                    {
                                        string item_val = string.Empty;
                                        // Decimal elements have any dot replaced by a comma, so
                                        // 12.50 formatted as "12.50" or as "12,50" hashes as
                                        // "12,50" either way.
                                        if (item.GetType() == typeof(decimal))
                                        {
                                            item_val = item.ToString().Replace(".", ",");
                                        }
                                        else item_val = item.ToString();
                                        sgn += Security.Get_MD5(item_val);
                                    }
                                }
                                else sgn += Security.Get_MD5("null");
                            }
                            catch
                            {
                                // Element hashes appended before an exception stay in the
                                // concatenation, and the array object's ToString is then hashed as
                                // well.
                                string val = p.GetValue(this, null).ToString();
                                sgn += Security.Get_MD5(val);
                            }
                            // Arrays stop here so the scalar path below does not hash them a
                            // second time.
                            break;
                        }
                        // A null scalar property is skipped with no placeholder, so a null member
                        // and an absent one look the same in the signature; a null Nullable
                        // SimNumber is one such case.
                        if (p.GetValue(this, null) == null)
                            break;
                        string pr_val = p.GetValue(this, null).ToString();

                        // Same dot-to-comma normalisation as for array elements. It tests the
                        // declared property type, so it covers decimal properties such as
                        // SimBalance or ArrearSum.
                        if (p.PropertyType == typeof(decimal))
                        {
                            pr_val = pr_val.Replace(".", ",");
                        }

                        sgn += Security.Get_MD5(pr_val);
                        break;
                    }
                }
            }

            // The concatenated per-member hashes are hashed once more to produce the returned
            // signature.
            sgn = Security.Get_MD5(sgn);

            return sgn;
        }
    }

    #endregion

    #region Hdrs

    /// <summary>
    /// Identity and credential block carried by Request.Header.
    /// </summary>
    public class RequestHeader : IValidateIntegrity
    {
        protected long terminal_id;
        protected string person;
        protected string sign;
        protected string salt;
        protected string software;

        public RequestHeader()
        {
        }

        public RequestHeader(long terminal, string pers, string sig, string slt, string soft)
        {
            Terminal_id = terminal;
            Person = pers;
            Sign = sig;
            Salt = slt;
            Software = soft;
        }

        public virtual long Terminal_id
        {
            get { return terminal_id; }
            set { terminal_id = value; }
        }

        public virtual string Person
        {
            get { return person; }
            set { person = value; }
        }

        public virtual string Sign
        {
            get { return sign; }
            set { sign = value; }
        }

        public virtual string Salt
        {
            get { return salt; }
            set { salt = value; }
        }

        public virtual string Software
        {
            get { return software; }
            set { software = value; }
        }

        /// <summary>
        /// Rejects a zero terminal id or any null string. Unlike ResponseHeader, it lets empty
        /// strings and negative terminal ids through.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                if (Terminal_id == 0 || Person == null || Sign == null || Salt == null || Software == null)
                {
                    return false;
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Result block carried by Response.Header, with balance and overdraft held as decimals.
    /// </summary>
    public class ResponseHeader : IValidateIntegrity
    {
        protected int result_code;
        protected decimal balance;
        protected decimal overdraft;
        protected string salt;
        protected string sign;

        public virtual int ResultCode
        {
            get { return result_code; }
            set { result_code = value; }
        }

        public virtual decimal Balance
        {
            get { return balance; }
            set { balance = value; }
        }

        public virtual decimal Overdraft
        {
            get { return overdraft; }
            set { overdraft = value; }
        }

        public virtual string Salt
        {
            get { return salt; }
            set { salt = value; }
        }

        public virtual string Sign
        {
            get { return sign; }
            set { sign = value; }
        }

        public ResponseHeader()
        { }

        public ResponseHeader(int res, decimal bal, decimal over, string slt, string sgn)
        {
            ResultCode = res;
            Balance = bal;
            Overdraft = over;
            Salt = slt;
            Sign = sgn;
        }

        /// <summary>
        /// Only Salt and Sign are checked, and both must be non-empty. ResultCode, Balance and
        /// Overdraft may hold any value, zero included.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(Salt) || string.IsNullOrEmpty(Sign))
                {
                    return false;
                }
                return true;
            }
        }
    }

    #endregion

    /// <summary>
    /// Marks the fields and properties that MakeSign folds into the signature, allowing at most one
    /// tag per member. MakeSign compares the attribute's exact type, which matches every use
    /// because the class is sealed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class SignedMemberAttribute : Attribute
    {
        public SignedMemberAttribute() : base()
        {
        }
    }

    #region Payments

    /// <summary>
    /// Operation 1.1. Neither payment DTO tags a member with SignedMember, so their lists do not
    /// reach MakeSign.
    /// </summary>
    public abstract class ProcessPayment : BaseDTO
    {
        public override string RequestType
        {
            get { return "1.1"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_ProcessPayment : ProcessPayment
    {
        public List<SafePayment> Payments { get; set; }

        /// <summary>
        /// Starts with an empty list, so a fresh instance reports IsValid false until at least one
        /// payment is added.
        /// </summary>
        public Request_ProcessPayment()
        {
            Payments = new List<SafePayment>();
        }

        public override bool IsValid
        {
            get
            {
                if (Payments == null) return false;
                if (Payments.Count == 0) return false;
                return true;
            }
        }
    }

    public class Response_ProcessPayment : ProcessPayment
    {
        public List<long> Answer { get; set; }

        /// <summary>
        /// Answer starts as an empty list, so the response is valid from construction; only an
        /// explicit null makes it invalid.
        /// </summary>
        public Response_ProcessPayment()
        {
            Answer = new List<long>();
        }

        public override bool IsValid
        {
            get
            {
                if (Answer == null) return false;
                return true;
            }
        }
    }

    #endregion

    #region Pinq

    /// <summary>
    /// Operation 2.0. Versions 2.1 and 2.2 subclass the concrete 2.0 DTOs rather than this class,
    /// so they keep every signed member of those DTOs.
    /// </summary>
    public abstract class Pinq : BaseDTO
    {
        public override string RequestType
        {
            get { return "2.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// Status report from a terminal. Every property is signed, so a change to any one of them
    /// alters MakeSign's result.
    /// </summary>
    public class Request_Ping : Pinq
    {
        [SignedMember]
        public long TerminalID { get; set; }
        [SignedMember]
        public long[] States { get; set; }
        [SignedMember]
        public int MoneyCount { get; set; }
        [SignedMember]
        public int MoneySumm { get; set; }
        [SignedMember]
        public decimal SimBalance { get; set; }
        [SignedMember]
        public long SignalLevel { get; set; }
        [SignedMember]
        public string Interface { get; set; }
        [SignedMember]
        public string Profile { get; set; }
        public Request_Ping()
        {
        }

        /// <summary>
        /// Only States must be present, and an empty array passes. The other members are not
        /// checked, so TerminalID 0 is accepted.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (States == null) return false;
                return true;
            }
        }
    }

    public class Response_Ping : Pinq
    {
        /// <summary>
        /// Being an array, a null Tasks still reaches the signature, as the hash of the text null.
        /// </summary>
        [SignedMember]
        public long[] Tasks { get; set; }

        public Response_Ping()
        { }

        /// <summary>
        /// Always valid, whether Tasks is null or empty.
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
    /// Version 2.1 of the ping. It adds the coin count and sum as signed members and reuses
    /// Request_Ping's IsValid.
    /// </summary>
    public class Request_Ping21 : Request_Ping
    {
        [SignedMember]
        public int CoinCount { get; set; }
        [SignedMember]
        public int CoinSumm { get; set; }
        public Request_Ping21() : base() { }

        public override string RequestType
        {
            get { return "2.1"; }
        }
    }

    /// <summary>
    /// Same shape as Response_Ping; only the operation code differs.
    /// </summary>
    public class Response_Ping21 : Response_Ping
    {
        public Response_Ping21() : base()
        { }

        public override string RequestType
        {
            get { return "2.1"; }
        }
    }

    /// <summary>
    /// Version 2.2 adds no members, so its payload and validity equal Request_Ping's and only the
    /// code differs.
    /// </summary>
    public class Request_Ping22 : Request_Ping
    {
        public Request_Ping22() : base() { }

        public override string RequestType
        {
            get { return "2.2"; }
        }
    }

    public class Response_Ping22 : Response_Ping
    {
        public Response_Ping22()
            : base()
        { }

        public override string RequestType
        {
            get { return "2.2"; }
        }
    }

    #endregion

    #region ConfigUpdate

    /// <summary>
    /// Operation 3.0.
    /// </summary>
    public abstract class ConfigUpdate : BaseDTO
    {
        public override string RequestType
        {
            get
            {
                return "3.0";
            }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_ConfigUpdate : ConfigUpdate
    {
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_ConfigUpdate()
            : base()
        { }

        /// <summary>
        /// Always valid, even with TerminalID 0.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }
    }

    public class Response_ConfigUpdate : ConfigUpdate
    {
        /// <summary>
        /// Untagged, so the configuration object is carried but never passed to MakeSign; it is the
        /// only member IsValid checks.
        /// </summary>
        public SignatureConfiguration Config { get; set; }
        public Response_ConfigUpdate()
            : base()
        { }

        public override bool IsValid
        {
            get
            {
                if (this.Config == null) return false;
                return true;
            }
        }
    }

    /// <summary>
    /// Operation 3.1, a separate operation class rather than a subclass of ConfigUpdate.
    /// </summary>
    public abstract class ConfigUpdateSmartKiosk : BaseDTO
    {
        public override string RequestType
        {
            get
            {
                return "3.1";
            }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_ConfigUpdateSmartKiosk : ConfigUpdateSmartKiosk
    {
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_ConfigUpdateSmartKiosk()
            : base()
        { }

        public Request_ConfigUpdateSmartKiosk(long terminalID)
        {
            TerminalID = terminalID;
        }

        public override bool IsValid
        {
            get
            {
                // Stricter than the zero checks elsewhere, because negative ids are rejected too.
                if (TerminalID <= 0)
                    return false;
                return true;
            }
        }
    }
    /// <summary>
    /// Every member is signed, credentials included, so MakeSign covers the whole configuration.
    /// </summary>
    public class Response_ConfigUpdateSmartKiosk : ConfigUpdateSmartKiosk
    {
        [SignedMember]
        public int UpdateTime { get; set; }
        [SignedMember]
        public string Directory { get; set; }
        [SignedMember]
        public string Adress { get; set; }
        [SignedMember]
        public string Login { get; set; }
        [SignedMember]
        public string Password { get; set; }

        public Response_ConfigUpdateSmartKiosk()
            : base()
        { }

        public Response_ConfigUpdateSmartKiosk(int updateTime, string directory, string adress, string login, string password)
        {
            UpdateTime = updateTime;
            Directory = directory;
            Adress = adress;
            Login = login;
            Password = password;
        }

        public override bool IsValid
        {
            get
            {
                // UpdateTime must be positive and all four strings non-empty.
                if (UpdateTime <= 0 || string.IsNullOrEmpty(Directory) || string.IsNullOrEmpty(Adress) || string.IsNullOrEmpty(Login) || string.IsNullOrEmpty(Password))
                {
                    return false;
                }

                return true;
            }
        }
    }

    #endregion

    #region SSL

    /// <summary>
    /// Operation 4.0.
    /// </summary>
    public abstract class X509Cert : BaseDTO
    {
        public override string RequestType
        {
            get { return "4.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// Sgn and Salt are ordinary signed members of this payload and are separate from BaseDTO.Sign,
    /// which MakeSign never reads.
    /// </summary>
    public class Request_X509Cert : X509Cert
    {
        [SignedMember]
        public long TerminalID { get; set; }
        [SignedMember]
        public string Sgn { get; set; }
        [SignedMember]
        public string Salt { get; set; }
        [SignedMember]
        public string Key { get; set; }
        [SignedMember]
        public string Login { get; set; }

        public Request_X509Cert()
        { }

        /// <summary>
        /// The argument order differs from the property order: login comes third and salt fourth,
        /// so positional callers must follow this constructor rather than the property list.
        /// </summary>
        public Request_X509Cert(long terminal_id, string sign, string login, string salt, string key)
        {
            TerminalID = terminal_id;
            Salt = salt;
            Sgn = sign;
            Login = login;
            Key = key;
        }

        public override bool IsValid
        {
            get
            {
                // Requires a non-zero TerminalID and all four strings non-empty.
                if (TerminalID == 0 || string.IsNullOrEmpty(Sgn) || string.IsNullOrEmpty(Salt) || string.IsNullOrEmpty(Key) || string.IsNullOrEmpty(Login))
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_X509Cert : X509Cert
    {
        /// <summary>
        /// Hashed byte by byte through the array path. For example, {1, 255} adds Get_MD5("1") and
        /// Get_MD5("255"), and a null certificate adds the hash of the text null.
        /// </summary>
        [SignedMember]
        public byte[] X509Certificate { get; set; }
        [SignedMember]
        public int ResultCode { get; set; }

        public Response_X509Cert()
        { }

        public Response_X509Cert(byte[] cert, int result_code)
        {
            X509Certificate = cert;
            ResultCode = result_code;
        }

        /// <summary>
        /// Always valid, even with a null certificate.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }

    #endregion

    #region Comissions

    /// <summary>
    /// Operation 5.0.
    /// </summary>
    public abstract class Comission : BaseDTO
    {
        public override string RequestType
        {
            get { return "5.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_Comissions : Comission
    {
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_Comissions()
        {

        }

        public Request_Comissions(long terminal_id)
        {
            TerminalID = terminal_id;
        }

        public override bool IsValid
        {
            get
            {
                // Only a zero TerminalID fails; negative values pass.
                if (TerminalID == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_Comissions : Comission
    {
        /// <summary>
        /// A null XML string is left out of the signature.
        /// </summary>
        [SignedMember]
        public string XMLComissions { get; set; }

        public Response_Comissions()
        { }

        public Response_Comissions(string xmlComissions)
        {
            XMLComissions = xmlComissions;
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #endregion

    /// <summary>
    /// Operation 5.1.
    /// </summary>
    public abstract class ComissionBlock : BaseDTO
    {
        public override string RequestType
        {
            get { return "5.1"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_ComissionBlocks : ComissionBlock
    {
        [SignedMember]
        public long TerminalID { get; set; }

        /// <summary>
        /// PartNumber and BufferSize are untagged and unchecked by IsValid, so any values,
        /// including zero or negative ones, pass and leave the signature unchanged.
        /// </summary>
        public int PartNumber { get; set; }
        public int BufferSize { get; set; }


        public Request_ComissionBlocks()
        {

        }

        public Request_ComissionBlocks(long terminal_id, int part_number, int buffer_size)
        {
            TerminalID = terminal_id;
            PartNumber = part_number;
            BufferSize = buffer_size;
        }

        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_ComissionBlocks : ComissionBlock
    {
        [SignedMember]
        public string XMLComissionBlocks { get; set; }

        public Response_ComissionBlocks()
        { }

        public Response_ComissionBlocks(string xmlComissions)
        {
            XMLComissionBlocks = xmlComissions;
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #region Device

    /// <summary>
    /// Operation 6.0.
    /// </summary>
    public abstract class TerminalDevices : BaseDTO
    {
        public override string RequestType
        {
            get { return "6.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_TerminalDevices : TerminalDevices
    {
        [SignedMember]
        public long Terminal_ID { get; set; }
        [SignedMember]
        public string Software { get; set; }
        [SignedMember]
        public string Printer { get; set; }
        [SignedMember]
        public string Validator { get; set; }
        [SignedMember]
        public string Modem { get; set; }
        [SignedMember]
        public string OS { get; set; }
        [SignedMember]
        public string Hardware { get; set; }
        [SignedMember]
        public string VisualizationLevelWPF { get; set; }
        [SignedMember]
        public long Sim { get; set; }

        public Request_TerminalDevices()
        { }

        public Request_TerminalDevices(long terminal_id, string sft, string prt, string val, string mod, string ops, string hardware, string vs, long sm)
        {
            Terminal_ID = terminal_id;
            Software = sft;
            Printer = prt;
            Validator = val;
            Modem = mod;
            OS = ops;
            Hardware = hardware;
            VisualizationLevelWPF = vs;
            Sim = sm;
        }

        public override bool IsValid
        {
            get
            {
                // Every descriptive string must be non-empty and Terminal_ID non-zero. Sim is
                // signed but not checked, so 0 passes.
                if (Terminal_ID == 0 || string.IsNullOrEmpty(Software) || string.IsNullOrEmpty(Printer) || string.IsNullOrEmpty(Validator) || string.IsNullOrEmpty(Modem) || string.IsNullOrEmpty(OS) || string.IsNullOrEmpty(Hardware) || string.IsNullOrEmpty(VisualizationLevelWPF))
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_TerminalDevices : TerminalDevices
    {
        /// <summary>
        /// A bool is never null, so MakeSign always hashes its text, True or False.
        /// </summary>
        [SignedMember]
        public bool Success { get; set; }

        public Response_TerminalDevices()
        { }

        public Response_TerminalDevices(bool result)
        {
            Success = result;
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #endregion Device

    /// <summary>
    /// Operation 6.1.
    /// </summary>
    public abstract class SimNumber : BaseDTO
    {
        public override string RequestType
        {
            get { return "6.1"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_SimNumber : SimNumber
    {
        [SignedMember]
        public long Terminal_ID { get; set; }
        /// <summary>
        /// Nullable, so a null value is skipped by MakeSign rather than hashed, and IsValid does
        /// not require it.
        /// </summary>
        [SignedMember]
        public long? SimNumber { get; set; }

        public Request_SimNumber()
        { }

        public Request_SimNumber(long terminal_id, long? sim_number)
        {
            Terminal_ID = terminal_id;
            SimNumber = sim_number;
        }

        public override bool IsValid
        {
            get
            {
                if (Terminal_ID == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_SimNumber : SimNumber
    {
        [SignedMember]
        public bool Success { get; set; }

        public Response_SimNumber()
        { }

        public Response_SimNumber(bool result)
        {
            Success = result;
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #region LastTransactionAndReceipt

    /// <summary>
    /// Operation 7.0. Versions 7.1 and 7.2 extend the concrete DTOs below, and each level adds
    /// members and tightens IsValid.
    /// </summary>
    public abstract class LastTransactionAndReceipt : BaseDTO
    {
        public override string RequestType
        {
            get { return "7.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_LastTransactionAndReceipt : LastTransactionAndReceipt
    {
        [SignedMember]
        public long Terminal_ID { get; set; }

        public Request_LastTransactionAndReceipt()
        { }

        public Request_LastTransactionAndReceipt(long terminal_id)
        {
            Terminal_ID = terminal_id;
        }

        public override bool IsValid
        {
            get
            {
                if (Terminal_ID == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Both counters are signed. Being longs, zero values are hashed as "0" rather than skipped.
    /// </summary>
    public class Response_LastTransactionAndReceipt : LastTransactionAndReceipt
    {
        [SignedMember]
        public long LastTransaction { get; set; }
        [SignedMember]
        public long LastReceipt { get; set; }

        public Response_LastTransactionAndReceipt()
        { }

        public Response_LastTransactionAndReceipt(long transaction, long receipt)
        {
            LastTransaction = transaction;
            LastReceipt = receipt;
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #endregion

    #region LastTransactionAndReceiptv71

    /// <summary>
    /// Version 7.1 adds credential strings. As a subclass, it still signs and validates the
    /// inherited Terminal_ID.
    /// </summary>
    public class Request_LastTransactionAndReceipt_71 : Request_LastTransactionAndReceipt
    {
        [SignedMember]
        public string Salt { get; set; }
        [SignedMember]
        public string SignForCheck { get; set; }
        [SignedMember]
        public string LoginPerson { get; set; }

        public Request_LastTransactionAndReceipt_71()
        { }

        public Request_LastTransactionAndReceipt_71(long terminal_id, string salt, string sgn, string login)
            : base(terminal_id)
        {
            Salt = salt;
            SignForCheck = sgn;
            LoginPerson = login;
        }

        public override string RequestType
        {
            get { return "7.1"; }
        }

        public override bool IsValid
        {
            get
            {
                // Valid only when all three new strings are non-empty and the 7.0 check, a
                // non-zero Terminal_ID, also passes.
                if (!string.IsNullOrEmpty(Salt) && !string.IsNullOrEmpty(SignForCheck) && !string.IsNullOrEmpty(LoginPerson) && base.IsValid)
                {
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Adds the signed ResultOfCheck flag to the two inherited counters.
    /// </summary>
    public class Response_LastTransactionAndReceipt_71 : Response_LastTransactionAndReceipt
    {
        [SignedMember]
        public bool ResultOfCheck { get; set; }

        public Response_LastTransactionAndReceipt_71()
        { }

        public Response_LastTransactionAndReceipt_71(long transaction, long receipt, bool result)
            : base(transaction, receipt)
        {
            ResultOfCheck = result;
        }

        public override string RequestType
        {
            get { return "7.1"; }
        }
    }

    #endregion

    #region LastTransactionAndReceiptv72

    /// <summary>
    /// Version 7.2 adds UniqueKey on top of every 7.1 member.
    /// </summary>
    public class Request_LastTransactionAndReceipt_72 : Request_LastTransactionAndReceipt_71
    {
        [SignedMember]
        public string UniqueKey { get; set; }

        public Request_LastTransactionAndReceipt_72()
        { }

        public Request_LastTransactionAndReceipt_72(long terminal_id, string salt, string sgn, string login, string key)
            : base(terminal_id, salt, sgn, login)
        {
            UniqueKey = key;
        }

        public override string RequestType
        {
            get { return "7.2"; }
        }

        public override bool IsValid
        {
            get
            {
                // Chains through the 7.1 and 7.0 checks, so all four strings must be non-empty and
                // Terminal_ID non-zero.
                if (base.IsValid && !string.IsNullOrEmpty(UniqueKey))
                {
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Adds nothing to 7.1 apart from the operation code.
    /// </summary>
    public class Response_LastTransactionAndReceipt_72 : Response_LastTransactionAndReceipt_71
    {
        public Response_LastTransactionAndReceipt_72()
        { }

        public Response_LastTransactionAndReceipt_72(long transaction, long receipt, bool result)
            : base(transaction, receipt, result)
        {
        }

        public override string RequestType
        {
            get { return "7.2"; }
        }
    }

    #endregion

    #region Incassations
    /// <summary>
    /// Operation 8.0.
    /// </summary>
    public abstract class Incassations : BaseDTO
    {
        public override string RequestType
        {
            get { return "8.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_Incassations : Incassations
    {
        /// <summary>
        /// A List is not an array, so MakeSign hashes the list object's ToString rather than each
        /// item.
        /// </summary>
        [SignedMember]
        public List<Encashments.Encashment> Encashment { get; set; }

        public Request_Incassations()
        {
        }

        public Request_Incassations(List<Encashments.Encashment> items)
        {
            Encashment = items;
        }

        public override bool IsValid
        {
            get
            {
                // A null or empty list fails.
                if (Encashment == null || Encashment.Count == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_Incassations : Incassations
    {
        /// <summary>
        /// A Dictionary also takes MakeSign's scalar path. IsValid rejects null but accepts an
        /// empty dictionary.
        /// </summary>
        [SignedMember]
        public Dictionary<DateTime, bool> Answer { get; set; }

        public Response_Incassations()
        {

        }

        public Response_Incassations(Dictionary<DateTime, bool> dct)
        {
            Answer = dct;
        }

        public override bool IsValid
        {
            get
            {
                if (Answer == null) return false;
                return true;
            }
        }
    }
    #endregion

    #region IncessationsCoin
    /// <summary>
    /// Operation 8.5, with the same shape and validation rules as 8.0 but carrying EncashmentCoin
    /// items.
    /// </summary>
    public abstract class IncassationsCoin : BaseDTO
    {
        public override string RequestType
        {
            get { return "8.5"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_IncassationsCoin : IncassationsCoin
    {
        [SignedMember]
        public List<Encashments.EncashmentCoin> Encashment { get; set; }

        public Request_IncassationsCoin()
        {
        }

        public Request_IncassationsCoin(List<Encashments.EncashmentCoin> items)
        {
            Encashment = items;
        }

        public override bool IsValid
        {
            get
            {
                if (Encashment == null || Encashment.Count == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_IncassationsCoin : IncassationsCoin
    {
        [SignedMember]
        public Dictionary<DateTime, bool> Answer { get; set; }

        public Response_IncassationsCoin()
        {

        }

        public Response_IncassationsCoin(Dictionary<DateTime, bool> dct)
        {
            Answer = dct;
        }

        public override bool IsValid
        {
            get
            {
                if (Answer == null) return false;
                return true;
            }
        }
    }
    #endregion

    #region OnlineCheck
    /// <summary>
    /// Operation 9.0. The request identifies a service and an account, with no terminal id.
    /// </summary>
    public abstract class OnlineCheck : BaseDTO
    {
        public override string RequestType
        {
            get { return "9.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_OnlineCheck : OnlineCheck
    {
        [SignedMember]
        public string ServiceID { get; set; }
        [SignedMember]
        public string AccountNumber { get; set; }

        public Request_OnlineCheck()
        {
        }

        public Request_OnlineCheck(string service_id, string account)
        {
            ServiceID = service_id;
            AccountNumber = account;
        }

        public override bool IsValid
        {
            get
            {
                // Both strings must be non-empty.
                if (string.IsNullOrEmpty(ServiceID) || string.IsNullOrEmpty(AccountNumber))
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_OnlineCheck : OnlineCheck
    {
        [SignedMember]
        public bool ResultOfCheck { get; set; }
        [SignedMember]
        public string AddInfo { get; set; }

        public Response_OnlineCheck()
        { }

        public Response_OnlineCheck(bool result, string info)
        {
            ResultOfCheck = result;
            AddInfo = info;
        }

        /// <summary>
        /// Always valid.
        /// </summary>
        public override bool IsValid
        {
            get { return true; }
        }
    }
    #endregion OnlineCheck

    #region OnlineCheckTour
    /// <summary>
    /// Operation 9.1.
    /// </summary>
    public abstract class OnlineCheckTour : BaseDTO
    {
        public override string RequestType
        {
            get { return "9.1"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_OnlineCheckTour : OnlineCheckTour
    {
        [SignedMember]
        public string ServiceID { get; set; }
        [SignedMember]
        public string AccountNumber { get; set; }
        
        /// <summary>
        /// Neither signed nor checked, and the two-argument constructor leaves it at 0.
        /// </summary>
        public long TerminlaId { get; set; }

        public Request_OnlineCheckTour()
        {
        }

        public Request_OnlineCheckTour(string service_id, string account)
        {
            this.ServiceID = service_id;
            this.AccountNumber = account;
        }

        public Request_OnlineCheckTour(string service_id, string account, long terminalId)
        {
            this.ServiceID = service_id;
            this.AccountNumber = account;
            this.TerminlaId = terminalId;
        }

        public override bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(ServiceID) || string.IsNullOrEmpty(AccountNumber))
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_OnlineCheckTour : OnlineCheckTour
    {
        [SignedMember]
        public int State { get; set; }
        /// <summary>
        /// Being a decimal, MakeSign turns any dot into a comma before hashing it.
        /// </summary>
        [SignedMember]
        public decimal ArrearSum { get; set; }
        /// <summary>
        /// Like other non-array collections, this dictionary goes through MakeSign's scalar path.
        /// </summary>
        [SignedMember]
        public Dictionary<string, string> TourInfo { get; set; }
        [SignedMember]
        public string AddInfo { get; set; }

        public Response_OnlineCheckTour()
        { }

        public Response_OnlineCheckTour(int state, decimal arrearSum, Dictionary<string, string> tourInfo, string addInfo)
        {
            this.State = state;
            this.ArrearSum = arrearSum;
            this.TourInfo = tourInfo;
            this.AddInfo = addInfo;
            
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #endregion OnlineCheckTour

    #region OnlineCheckPrice
    /// <summary>
    /// Operation 9.2.
    /// </summary>
    public abstract class OnlineCheckPrice : BaseDTO
    {
        public override string RequestType
        {
            get { return "9.2"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_OnlineCheckPrice : OnlineCheckPrice
    {
        [SignedMember]
        public string ServiceID { get; set; }
        [SignedMember]
        public string AccountNumber { get; set; }

        public Request_OnlineCheckPrice()
        {
        }

        public Request_OnlineCheckPrice(string service_id, string account)
        {
            this.ServiceID = service_id;
            this.AccountNumber = account;
        }

        public override bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(ServiceID) || string.IsNullOrEmpty(AccountNumber))
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_OnlineCheckPrice : OnlineCheckPrice
    {
        [SignedMember]
        public bool ResultOfCheck { get; set; }
        [SignedMember]
        public string AddInfo { get; set; }
        /// <summary>
        /// Untagged, so MakeSign leaves Price out of the signature, and IsValid does not check it.
        /// </summary>
        public decimal Price { get; set; }

        public Response_OnlineCheckPrice()
        { }

        public Response_OnlineCheckPrice(bool result, string info, decimal price)
        {
            this.ResultOfCheck = result;
            this.AddInfo = info;
            this.Price = price;
        }

        public override bool IsValid
        {
            get { return true; }
        }
    }

    #endregion OnlineCheckPrice

    #region AgentDetails
    /// <summary>
    /// Operation 10.0.
    /// </summary>
    public abstract class AgentDetails : BaseDTO
    {
        public override string RequestType
        {
            get { return "10.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }

    public class Request_AgentDetails : AgentDetails
    {
        [SignedMember]
        public long TerminalID { get; set; }

        public Request_AgentDetails()
        { }

        public Request_AgentDetails(long terminal_id)
        {
            TerminalID = terminal_id;
        }

        public override bool IsValid
        {
            get
            {
                if (TerminalID == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Response_AgentDetails : AgentDetails
    {
        /// <summary>
        /// IsValid requires a non-null dictionary, and an empty one passes.
        /// </summary>
        [SignedMember]
        public Dictionary<string, string> Answer { get; set; }

        public Response_AgentDetails() { }

        public Response_AgentDetails(Dictionary<string, string> dct)
        {
            Answer = dct;
        }

        public override bool IsValid
        {
            get
            {
                if (Answer == null) return false;
                return true;
            }
        }
    }
    #endregion

    #region Top5
    /// <summary>
    /// Fixes operation code 11.0 for its subclasses. As a BaseDTO descendant, GetKnownTypes lists
    /// it as well.
    /// </summary>
    public abstract class Top5Prov : BaseDTO
    {
        public override string RequestType
        {
            get { return "11.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }
    }
    #endregion
}
