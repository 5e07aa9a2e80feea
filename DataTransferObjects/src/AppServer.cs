/*
 * Declares the message objects for a series of terminal operations, grouped as an abstract
 * operation class that derives from BaseDTO, with concrete Request_ and Response_ classes beneath
 * it. Each abstract class defined here overrides RequestType with its own distinct string literal
 * and ExtensionData with an empty string. A request and the response to it therefore report the
 * same code and are told apart only by their concrete type. Request classes implement IsValid as a
 * check on the fields a caller must fill, typically a non-zero terminal identifier or non-empty
 * phone and password strings, while every response class returns true unconditionally. Every
 * concrete class offers a parameterless constructor that leaves properties at their defaults, and
 * a second constructor that assigns every property it declares from its arguments.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using ClientServer;
using ClientServer.LorraRel;

namespace DataTransferObjects
{
	#region Request_GetThirdButton
	// Request_GetThirdButton - запрос на получение на текущего значения переменной CurrentThirdButton
	public class Request_GetThirdButton : GetThirdButton
	{
		#region BaseDTO

		/// <summary>
		/// Identifier of the requesting terminal and the only field IsValid inspects; the
		/// parameterless constructor leaves it at 0, which fails validation.
		/// </summary>
		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

		/// <summary>
		/// Produces an instance with TerminalID 0, so it reports IsValid false until the property
		/// is assigned.
		/// </summary>
		public Request_GetThirdButton() : base() { }
		/// <summary>
		/// No base initializer is written here, but C# still calls the base parameterless
		/// constructor implicitly, so both constructors initialise the base part the same way.
		/// </summary>
		public Request_GetThirdButton(long terminalID) 
        {
			TerminalID = terminalID;
        }

		#region public методы

        /// <summary>
        /// Rejects only the value 0: a TerminalID of 12345 or even -1 passes, because no range or
        /// sign check is made.
        /// </summary>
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

        #endregion public методы
    
    }
	#endregion Request_GetThirdButton
    
    #region Response_GetThirdButton
    // Response_GetThirdButton - ответ на запрос значения переменной CurrentThirdButton
    public class Response_GetThirdButton : GetThirdButton
    {
    	#region BaseDTO

    	/// <summary>
    	/// Текущее положение билайн кнопки
    	/// </summary>
        [SignedMember]
    	public int CurrentThirdButton { get; set; }

        #endregion BaseDTO
    
        /// <summary>
        /// Leaves CurrentThirdButton at 0; IsValid does not look at it, so a default instance still
        /// reports itself valid.
        /// </summary>
        public Response_GetThirdButton()
            : base()
        { 
        }
        /// <summary>
        /// Stores the position unchanged; no range is enforced, so any int, negative values
        /// included, is accepted.
        /// </summary>
        public Response_GetThirdButton(int currentThirdButton)
        {
        	CurrentThirdButton = currentThirdButton;
        }

        #region public override

        /// <summary>
        /// True for every instance, because this response has no field whose content is checked
        /// before use.
        /// </summary>
        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override
    }
    #endregion Response_GetThirdButton

	#region SlotLotoMoneyOutput
	/// <summary>
	/// Shared base of the request and response pair that follows; because RequestType is fixed
	/// here, the two concrete classes cannot disagree on their code.
	/// </summary>
	public abstract class SlotLotoMoneyOutput : BaseDTO
	{
		#region BaseDTO

		/// <summary>
		/// A constant literal rather than a computed value, so every instance of either subclass
		/// reports the same code regardless of its data.
		/// </summary>
		public override string RequestType
		{
		    get { return "38.0"; }
		}
		
		/// <summary>
		/// Empty string rather than null, so code reading ExtensionData for this family gets a
		/// usable string without a null check.
		/// </summary>
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public SlotLotoMoneyOutput()
    		:base()
    	{}
    }

	#region Request_SlotLotoMoneyOutput
	// Request_SlotLotoMoneyOutput - запрос на формирование словаря SlotLotoMoneyOutput
	public class Request_SlotLotoMoneyOutput : SlotLotoMoneyOutput
	{
		#region BaseDTO

		/// <summary>
		/// Terminal identifier; 0 is both the default value and the one value IsValid rejects.
		/// </summary>
		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

		/// <summary>
		/// Yields TerminalID 0, which IsValid treats as incomplete until the property is set.
		/// </summary>
		public Request_SlotLotoMoneyOutput() : base() { }
		public Request_SlotLotoMoneyOutput(long terminalID) 
        {
			TerminalID = terminalID;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Same rule as the other terminal-keyed requests: any non-zero value passes and 0
				// fails.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_SlotLotoMoneyOutput
    
    #region Response_SlotLotoMoneyOutput
    // Response_SlotLotoMoneyOutput - ответ на запрос формирования словаря SlotLotoMoneyOutput
    public class Response_SlotLotoMoneyOutput : SlotLotoMoneyOutput
    {
    	#region BaseDTO
    				
    	/// <summary>
    	/// Словарь свойств
    	/// </summary>
        [SignedMember]
    	public Dictionary<string, bool> Dict { get; set; }

        #endregion BaseDTO
    
        /// <summary>
        /// Leaves Dict null rather than creating an empty dictionary, so readers must allow for a
        /// missing map.
        /// </summary>
        public Response_SlotLotoMoneyOutput()
            : base()
        { 
        }
        
        /// <summary>
        /// The dictionary reference is kept as passed, not copied, so entries the caller adds or
        /// removes afterwards show through Dict; passing null leaves Dict null.
        /// </summary>
        public Response_SlotLotoMoneyOutput(Dictionary<string, bool> dict)
        {
        	Dict = dict;
        }

        #region public override

        /// <summary>
        /// Returns true even when Dict is null or empty, so consumers must handle a missing
        /// dictionary themselves.
        /// </summary>
        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_SlotLotoMoneyOutput
    #endregion SlotLotoMoneyOutput

	#region GetFiscalCheck
	/// <summary>
	/// Base for the factory-number exchange; both subclasses inherit the code "39.0" and the empty
	/// ExtensionData from here.
	/// </summary>
	public abstract class GetFiscalCheck : BaseDTO
	{
		#region BaseDTO

		/// <summary>
		/// Literal code shared by Request_GetFiscalCheck and Response_GetFiscalCheck.
		/// </summary>
		public override string RequestType
		{
		    get { return "39.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public GetFiscalCheck()
    		:base()
    	{}
    }

	#region Request_GetFiscalCheck
	// Request_GetFiscalCheck - запрос на получения номера заводской кассы
	public class Request_GetFiscalCheck : GetFiscalCheck
	{
		#region BaseDTO

		/// <summary>
		/// The only field of this request, and the one IsValid checks for 0.
		/// </summary>
		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

		public Request_GetFiscalCheck() : base() { }
		public Request_GetFiscalCheck(long terminalID) 
        {
			TerminalID = terminalID;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// A value of 0 makes the request invalid; any other value, positive or negative,
				// passes.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_GetFiscalCheck
    
    #region Response_GetFiscalCheck
    // Response_GetFiscalCheck - ответ на запрос заводского номера кассы
    public class Response_GetFiscalCheck : GetFiscalCheck
    {
    	#region BaseDTO

    				    	/// <summary>
    	    	/// Заводской номер кассы
    	    	/// </summary>
                    [SignedMember]
    	    	public string KSFactoryNumber { get; set; }
    	
            #endregion BaseDTO
    
        /// <summary>
        /// Leaves KSFactoryNumber null, and that instance is still reported valid.
        /// </summary>
        public Response_GetFiscalCheck()
            : base()
        { 
        }
        /// <summary>
        /// The number is kept as a string, so leading zeros or letters survive unchanged; null is
        /// stored as is.
        /// </summary>
        public Response_GetFiscalCheck(string ksfactorynumber)
        {
        			KSFactoryNumber = ksfactorynumber;
                }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True unconditionally, including when KSFactoryNumber is null or empty.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_GetFiscalCheck
    #endregion GetFiscalCheck

	#region ParamsWork

	/// <summary>
	/// Base for the ParamsWork exchange, fixing RequestType to "40.0" and ExtensionData to an empty
	/// string.
	/// </summary>
	public abstract class ParamsWork : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    get { return "40.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public ParamsWork()
    		:base()
    	{}
    }

	#region Request_ParamsWork
	/// <summary>
	/// Запрос на получения параметров работы
	/// </summary>
	public class Request_ParamsWork : ParamsWork
	{
		#region BaseDTO

		/// <summary>
		/// Spelled TerminalId, unlike TerminalID in the earlier request classes; code that reads
		/// these properties by name must use the exact spelling of each class.
		/// </summary>
		[SignedMember]
		public long TerminalId { get; set; }

		#endregion BaseDTO

		public Request_ParamsWork() : base() { }
		public Request_ParamsWork(long terminalId) 
        {
			TerminalId = terminalId;
        }
    
        public override bool IsValid
        {
        	get 
        	{
				// 0 fails and any other value passes; nothing else about the request is checked.
				if (TerminalId == 0)
				{
					return false;
				}
				return true;
        	}
        }
    }
	#endregion Request_ParamsWork
    #endregion ParamsWork
    
    #region LegalSupport

	/// <summary>
	/// Base returning "41.0"; its response carries a message together with a yes/no flag.
	/// </summary>
	public abstract class LegalSupport : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    get { return "41.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public LegalSupport()
    		:base()
    	{}
    }

	#region Request_LegalSupport
	/// <summary>
	/// Запрос на необходимось лэйблиться по определённому оператору
	/// </summary>
	public class Request_LegalSupport : LegalSupport
	{
		#region BaseDTO

		/// <summary>
		/// Terminal identifier in the TerminalId spelling; IsValid only requires it to be non-zero.
		/// </summary>
		[SignedMember]
		public long TerminalId { get; set; }

		#endregion BaseDTO

		public Request_LegalSupport() : base() { }
		public Request_LegalSupport(long terminalId) 
        {
			TerminalId = terminalId;
        }
    
        public override bool IsValid
        {
        	get 
        	{
				if (TerminalId == 0)
				{
					// Rejects the default 0 and accepts everything else.
					return false;
				}
				return true;
        	}
        }
    }
	#endregion Request_LegalSupport

	#region Response_LegalSupport
	public class Response_LegalSupport : LegalSupport
	{
		#region BaseDTO

		/// <summary>
		/// Строка сообщения
		/// </summary>
		[SignedMember]
		public string Message { get; set; }
	
		/// <summary>
		/// Лэйблиться ли по указанному оператору
		/// </summary>
		[SignedMember]
		public bool IsConnectToLegalSupport { get; set; }

        #endregion BaseDTO
    
        /// <summary>
        /// Leaves Message null and IsConnectToLegalSupport false.
        /// </summary>
        public Response_LegalSupport()
            : base()
        { 
        }
        /// <summary>
        /// Assigns both fields independently; nothing ties the message text to the value of the
        /// flag, and either argument may be anything.
        /// </summary>
        public Response_LegalSupport(string msg, bool isConnect)
        {
        	Message = msg;
			IsConnectToLegalSupport = isConnect;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True regardless of Message or the flag, so even a default instance passes.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_LegalSupport
    #endregion LegalSupport

    #region LegalSupportAdv

    /// <summary>
    /// Запросы на необходимость лэйблиться по определённому оператору с индикатором/окном ГОЗ
    /// </summary>
    public abstract class LegalSupportAdv : BaseDTO
    {
        #region BaseDTO

        /// <summary>
        /// Differs from LegalSupport's code only after the dot, so this family is a separate
        /// RequestType value even though its request has the same shape.
        /// </summary>
        public override string RequestType
        {
            get { return "41.1"; }
        }
		
        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        #endregion BaseDTO
    	
        public LegalSupportAdv()
            :base()
        {}
    }

    #region Request_LegalSupportAdv

    /// <summary>
    /// Запрос на необходимось лэйблиться по определённому оператору
    /// </summary>
    public class Request_LegalSupportAdv : LegalSupportAdv
    {
        #region BaseDTO

        [SignedMember]
        public long TerminalId { get; set; }

        #endregion BaseDTO

        public Request_LegalSupportAdv() : base() { }
        public Request_LegalSupportAdv(long terminalId) 
        {
            // Stores the identifier as given; validation happens only when IsValid is read.
            TerminalId = terminalId;
        }
    
        public override bool IsValid
        {
            get 
            {
                // Same zero check as Request_LegalSupport: 0 is rejected, anything else accepted.
                if (TerminalId == 0)
                {
                    return false;
                }
                return true;
            }
        }
    }

    #endregion Request_LegalSupportAdv

    #region Response_LegalSupportAdv

    /// <summary>
    /// Запросы на необходимость лэйблиться по определённому оператору с индикатором/окном ГОЗ
    /// </summary>
    public class Response_LegalSupportAdv : LegalSupportAdv
    {
        #region BaseDTO

        /// <summary>
        /// Строка сообщения
        /// </summary>
        [SignedMember]
        public string Message { get; set; }

        /// <summary>
        /// Результат решения проблемы
        /// </summary>
        [SignedMember]
        public int Answer { get; set; }

        #endregion BaseDTO
    
        public Response_LegalSupportAdv()
            : base()
        { 
        }
        /// <summary>
        /// Answer is an int with no range enforced here, so any value given to the constructor is
        /// kept unchanged.
        /// </summary>
        public Response_LegalSupportAdv(string msg, int answer)
        {
            Message = msg;
            Answer = answer;
        }

        #region public override

        public override bool IsValid
        {
            get 
            {
                // Always true, whatever Message and Answer hold.
                return true;
            }
        }

        #endregion public override

    }

    #endregion Response_LegalSupportAdv

    #endregion LegalSupportAdv

    #region TerminalCity

	public abstract class TerminalCity : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code for the terminal-city exchange, shared by both subclasses.
		    get { return "42.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO

        public TerminalCity()
            : base()
    	{}
    }

	#region Request_TerminalCity
	/// <summary>
	/// Запрос на получения города, где стоит терминал
	/// </summary>
	public class Request_TerminalCity : TerminalCity
	{
		#region BaseDTO

		[SignedMember]
		public long TerminalId { get; set; }

		#endregion BaseDTO

		public Request_TerminalCity() : base() { }
		public Request_TerminalCity(long terminalId) 
        {
			// Stores the identifier; validation happens only when IsValid is read.
			TerminalId = terminalId;
        }
    
        public override bool IsValid
        {
        	get 
        	{
				// Only 0 fails; the request carries nothing else to check.
				if (TerminalId == 0)
				{
					return false;
				}
				return true;
        	}
        }
    }
	#endregion Request_TerminalCity

	#region Response_TerminalCity
	public class Response_TerminalCity : TerminalCity
	{
		#region BaseDTO

		/// <summary>
		/// Город
		/// </summary>
		[SignedMember]
		public string City { get; set; }

        #endregion BaseDTO
    
        public Response_TerminalCity()
                : base()
        { 
        }
        /// <summary>
        /// City is stored as given; null, empty or unnormalised text is not rejected.
        /// </summary>
        public Response_TerminalCity(string city)
        {
        	City = city;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True even when City is null.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_TerminalCity
    #endregion TerminalCity

	#region ThirdButtonTemplate

	public abstract class ThirdButtonTemplate : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code for the template exchange, returned by both Request_ThirdButtonTemplate
		    // and Response_ThirdButtonTemplate.
		    get { return "43.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public ThirdButtonTemplate()
    		:base()
    	{}
    }

	#region Request_ThirdButtonTemplate
	public class Request_ThirdButtonTemplate : ThirdButtonTemplate
	{
		#region BaseDTO

		[SignedMember]
		public long TerminalId { get; set; }

		#endregion BaseDTO

		public Request_ThirdButtonTemplate() : base() { }
		public Request_ThirdButtonTemplate(long terminalId) 
        {
			TerminalId = terminalId;
        }
    
        public override bool IsValid
        {
        	get 
        	{
				// 0 fails; any other identifier passes.
				if (TerminalId == 0)
				{
					return false;
				}
				return true;
        	}
        }
    }
	#endregion Request_ThirdButtonTemplate

	#region Response_ThirdButtonTemplate
	public class Response_ThirdButtonTemplate : ThirdButtonTemplate
	{
		#region BaseDTO

		/// <summary>
		/// Имя шаблона
		/// </summary>
		[SignedMember]
		public string Name { get; set; }		

		/// <summary>
		/// Провайдеры
		/// </summary>
		[SignedMember]
		public string[] Providers { get; set; }				

        #endregion BaseDTO
    
        public Response_ThirdButtonTemplate()
            : base()
    	{ 
        }
        /// <summary>
        /// Name is stored as is and the providers array by reference, not copied, so changing its
        /// elements later changes this response; either argument may be null.
        /// </summary>
        public Response_ThirdButtonTemplate(string name, string[] providers)
        {
        	Name = name;
			Providers = providers;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True even when Name or Providers is null.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_ThirdButtonTemplate
    #endregion ThirdButtonTemplate

    #region ValnoRenRegister

	/// <summary>
	/// Регистрация Кит-Кошелька
	/// </summary>
	public abstract class ValnoRenRegister : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "44.0" for the registration exchange, shared by request and response.
		    get { return "44.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public ValnoRenRegister()
    		:base()
    	{}
    }

	#region Request_ValnoRenRegister
	/// <summary>
	/// Регистрация Кит-Кошелька
	/// </summary>
	public class Request_ValnoRenRegister : ValnoRenRegister
	{
		#region BaseDTO

		/// <summary>
		/// Must be non-null and non-empty for IsValid to pass; its format is not examined.
		/// </summary>
		[SignedMember]
        public string PhoneNumber { get; set; }

		/// <summary>
		/// Carried and marked SignedMember, yet not inspected by IsValid, so a TerminalId of 0 is
		/// accepted here.
		/// </summary>
		[SignedMember]
        public long TerminalId { get; set; }


		#endregion BaseDTO

        /// <summary>
        /// Leaves PhoneNumber null, so the request stays invalid until a phone is set.
        /// </summary>
        public Request_ValnoRenRegister() 
            : base() 
        { 
        }

        /// <summary>
        /// Arguments come phone first and terminal second, the reverse of the terminal-first order
        /// used by Request_UserSmsDeny.
        /// </summary>
        public Request_ValnoRenRegister(string phone, long terminal_id)
        {
			PhoneNumber = phone;
            TerminalId = terminal_id;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
                // string.IsNullOrEmpty treats whitespace as content, so a phone of three spaces
                // passes while "" and null fail.
                if (string.IsNullOrEmpty(PhoneNumber))
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_ValnoRenRegister
    
    #region Response_ValnoRenRegister
	/// <summary>
	/// Регистрация Кит-Кошелька
	/// </summary>
	public class Response_ValnoRenRegister : ValnoRenRegister
    {
    	#region BaseDTO
            
        [SignedMember]
        public bool OperationResult { get; set; }

        [SignedMember]
        public string ErrorMessage { get; set; }
    	
        #endregion BaseDTO
    
        public Response_ValnoRenRegister()
            : base()
        { 
        }

        /// <summary>
        /// OperationResult and ErrorMessage are set independently; nothing forces ErrorMessage to
        /// be empty when the result is true.
        /// </summary>
        public Response_ValnoRenRegister(bool result, string errMessage)
        {
            OperationResult = result;
            ErrorMessage = errMessage;
         }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True for every instance, including the default one with OperationResult false
            	// and a null message.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_ValnoRenRegister
    #endregion ValnoRenRegister

    #region ValnoRenRemindPassword

	/// <summary>
	/// Напоминание пароля для Кит-Кошелька
	/// </summary>
	public abstract class ValnoRenRemindPassword : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "45.0", shared by the reminder request and its response.
		    get { return "45.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public ValnoRenRemindPassword()
    		:base()
    	{}
    }

	#region Request_ValnoRenRemindPassword
	/// <summary>
	/// Напоминание пароля для Кит-Кошелька
	/// </summary>
	public class Request_ValnoRenRemindPassword : ValnoRenRemindPassword
	{
		#region BaseDTO

		/// <summary>
		/// The only field of this request and the one IsValid checks.
		/// </summary>
		[SignedMember]
        public string PhoneNumber { get; set; }

		#endregion BaseDTO

        public Request_ValnoRenRemindPassword() 
            : base() 
        { 
        }

        public Request_ValnoRenRemindPassword(string phone)
        {
			PhoneNumber = phone;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
                // Same phone rule as registration: null or "" fails, while anything else, even
                // "abc", passes because the format is not checked.
                if (string.IsNullOrEmpty(PhoneNumber))
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_ValnoRenRemindPassword
    
    #region Response_ValnoRenRemindPassword
	/// <summary>
	/// Напоминание пароля для Кит-Кошелька
	/// </summary>
	public class Response_ValnoRenRemindPassword : ValnoRenRemindPassword
    {
    	#region BaseDTO
            
        [SignedMember]
        public bool OperationResult { get; set; }

        [SignedMember]
        public string ErrorMessage { get; set; }
    	
        #endregion BaseDTO
    
        public Response_ValnoRenRemindPassword()
            : base()
        { 
        }

        /// <summary>
        /// Result flag and error text are stored as given, with no consistency check between them.
        /// </summary>
        public Response_ValnoRenRemindPassword(bool result, string errMessage)
        {
            OperationResult = result;
            ErrorMessage = errMessage;
         }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_ValnoRenRemindPassword
    #endregion ValnoRenRemindPassword

    #region CreditBannerVisibility

	/// <summary>
	/// Запрос на статус видимости кредитного банера
	/// </summary>
	public abstract class CreditBannerVisibility : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "46.0" for the banner-visibility exchange.
		    get { return "46.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public CreditBannerVisibility()
    		:base()
    	{}
    }

	#region Request_CreditBannerVisibility
	/// <summary>
	/// Запрос на статус видимости кредитного банера
	/// </summary>
	public class Request_CreditBannerVisibility : CreditBannerVisibility
	{
		#region BaseDTO

		[SignedMember]
        public long TerminalId { get; set; }

		#endregion BaseDTO

        public Request_CreditBannerVisibility() 
            : base() 
        { 
        }

        public Request_CreditBannerVisibility(long terminalId)
        {
			TerminalId = terminalId;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
                // A TerminalId of 0 fails; all other values pass.
                if (TerminalId == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    }
	#endregion Request_CreditBannerVisibility
    
    #region Response_CreditBannerVisibility
	/// <summary>
	/// Запрос на статус видимости кредитного банера
	/// </summary>
	public class Response_CreditBannerVisibility : CreditBannerVisibility
    {
    	#region BaseDTO
            
        /// <summary>
        /// The property shares its name with the abstract base class; inside this class the simple
        /// name CreditBannerVisibility resolves to the property rather than to the type.
        /// </summary>
        [SignedMember]
        public bool CreditBannerVisibility { get; set; }

    	#endregion BaseDTO
    
        public Response_CreditBannerVisibility()
            : base()
        { 
        }

        public Response_CreditBannerVisibility(bool creditBannerVisibility)
        {
            // The this. qualifier makes it explicit that the property is being assigned, not the
            // like-named base type.
            this.CreditBannerVisibility = creditBannerVisibility;
         }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// Always true; a default instance reports the banner flag as false and still
            	// validates.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_CreditBannerVisibility
    #endregion CreditBannerVisibility
    #region BannerGetPinCode

	/// <summary>
	/// Запрос на получение пинкода на телефон для банера привязки мобильного приложения ПЦ
	/// </summary>
	public abstract class BannerGetPinCode : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "47.0", returned by both the pin-code request and its response.
		    get { return "47.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public BannerGetPinCode()
    		:base()
    	{}
    }

	#region Request_BannerGetPinCode
	/// <summary>
	/// Запрос на получение пинкода на телефон для банера привязки мобильного приложения ПЦ
	/// </summary>
	public class Request_BannerGetPinCode : BannerGetPinCode
	{
		#region BaseDTO

		/// <summary>
		/// Phone number that must be non-empty for the request to validate.
		/// </summary>
		[SignedMember]
        public string PhoneNumber { get; set; }

		#endregion BaseDTO

        public Request_BannerGetPinCode() 
            : base() 
        { 
        }

        public Request_BannerGetPinCode(string phoneNumber)
        {
			PhoneNumber = phoneNumber;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
                // Null or "" fails; any other string passes, since no digit or length check is
                // made.
                if (string.IsNullOrEmpty(PhoneNumber))
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    }
	#endregion Request_BannerGetPinCode
    
    #region Response_BannerGetPinCode
	/// <summary>
	/// Запрос на получение пинкода на телефон для банера привязки мобильного приложения ПЦ
	/// </summary>
	public class Response_BannerGetPinCode : BannerGetPinCode
    {
    	#region BaseDTO
            
        [SignedMember]
        public bool Success { get; set; }

    	#endregion BaseDTO
    
        public Response_BannerGetPinCode()
            : base()
        { 
        }

        /// <summary>
        /// Success is the only payload; a default instance reports false.
        /// </summary>
        public Response_BannerGetPinCode(bool success)
        {
            Success = success;
         }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_BannerGetPinCode
    #endregion BannerGetPinCode
    #region PromotionData

	/// <summary>
	/// Запрос на получение промо-информации
	/// </summary>
	public abstract class PromotionData : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "48.0" for the promotion exchange.
		    get { return "48.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public PromotionData()
    		:base()
    	{}
    }

	#region Request_PromotionData
	/// <summary>
	/// Запрос на получение промо-информации
	/// </summary>
	public class Request_PromotionData : PromotionData
	{
		#region BaseDTO

		/// <summary>
		/// Named TerminalNumber rather than TerminalID or TerminalId, so code handling several
		/// request types must use this spelling here.
		/// </summary>
		[SignedMember]
        public long TerminalNumber { get; set; }

		#endregion BaseDTO

        public Request_PromotionData() 
            : base() 
        { 
        }

        public Request_PromotionData(long terminalNumber)
        {
			TerminalNumber = terminalNumber;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
                // Returns true with no field check, so a request built by the parameterless
                // constructor with TerminalNumber 0 still passes.
                return true;
        	}
        }

        #endregion public методы
    }
	#endregion Request_PromotionData
    
    #region Response_PromotionData
	/// <summary>
	/// Запрос на получение промо-информации
	/// </summary>
	public class Response_PromotionData : PromotionData
    {
    	#region BaseDTO
            
        [SignedMember]
        public string[] Promotion { get; set; }

    	#endregion BaseDTO
    
        public Response_PromotionData()
            : base()
        { 
        }

        public Response_PromotionData(string[] promotion)
        {
            // The array is stored by reference; a null or empty array is accepted.
            Promotion = promotion;
         }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_PromotionData
    #endregion PromotionData

    #region LoginLorraRel

    public abstract class LoginLorraRel : BaseDTO
    {
        #region BaseDTO

        public override string RequestType
        {
            // Literal code "49.0" for the login exchange.
            get { return "49.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        #endregion BaseDTO

        public LoginLorraRel()
            : base()
        { }
    }

    #region Request_LoginLorraRel

    public class Request_LoginLorraRel : LoginLorraRel
    {
        #region BaseDTO

        /// <summary>
        /// Phone used as the login; IsValid requires it to be non-empty.
        /// </summary>
        [SignedMember]
        public string LorraRelPhone { get; set; }

        /// <summary>
        /// Password paired with LorraRelPhone; IsValid requires it to be non-empty as well.
        /// </summary>
        [SignedMember]
        public string LorraRelPassword { get; set; }

        #endregion BaseDTO

        public Request_LoginLorraRel()
            : base()
        { }

        public Request_LoginLorraRel(string phone, string password)
        {
            LorraRelPhone = phone;
            LorraRelPassword = password;
        }

        #region public методы

        public override bool IsValid
        {
            get
            {
                // Both strings must be non-null and non-empty: phone "x" with password "" yields
                // false, and so does the reverse.
                return !string.IsNullOrEmpty(LorraRelPhone)
                    && !string.IsNullOrEmpty(LorraRelPassword);
            }
        }

        #endregion public методы
    }

    #endregion Request_LoginLorraRel

    #region Response_LoginLorraRel

    public class Response_LoginLorraRel : LoginLorraRel
    {
        #region BaseDTO

        /// <summary>
        /// True - если аутентификация пройдена
        /// </summary>
        [SignedMember]
        public bool Result { get; set; }

        /// <summary>
        /// Описание ошибки
        /// </summary>
        [SignedMember]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Баланс
        /// </summary>
        [SignedMember]
        public decimal Balance { get; set; }

        /// <summary>
        /// Часто используемые провайдеры
        /// </summary>
        [SignedMember]
        public string[] TopProviders { get; set; }

        #endregion BaseDTO

        public Response_LoginLorraRel()
            : base()
        { }

        /// <summary>
        /// Parameters map in order to Result, ErrorDescription, Balance and TopProviders; the array
        /// is kept by reference.
        /// </summary>
        public Response_LoginLorraRel(bool result, string errorDescription, decimal balance, string[] top)
        {
            Result = result;
            ErrorDescription = errorDescription;
            Balance = balance;
            TopProviders = top;
        }

        #region public override

        public override bool IsValid
        {
            get
            {
                // True even for a failed login, so IsValid says nothing about whether Result is
                // true.
                return true;
            }
        }

        #endregion public override
    }

    #endregion Response_LoginLorraRel

    #endregion LoginLorraRel

    #region BalanceLorraRel

    public abstract class BalanceLorraRel : BaseDTO
    {
        #region BaseDTO

        public override string RequestType
        {
            // Literal code "50.0" for the balance exchange.
            get { return "50.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        #endregion BaseDTO

        public BalanceLorraRel()
            : base()
        { }
    }

    #region Request_BalanceLorraRel

    public class Request_BalanceLorraRel : BalanceLorraRel
    {
        #region BaseDTO

        [SignedMember]
        public string LorraRelPhone { get; set; }

        [SignedMember]
        public string LorraRelPassword { get; set; }

        #endregion BaseDTO

        public Request_BalanceLorraRel()
            : base()
        { }

        public Request_BalanceLorraRel(string phone, string password)
        {
            LorraRelPhone = phone;
            LorraRelPassword = password;
        }

        #region public методы

        public override bool IsValid
        {
            get
            {
                // Same credential rule as the login request; this request has no other field to
                // check.
                return !string.IsNullOrEmpty(LorraRelPhone)
                    && !string.IsNullOrEmpty(LorraRelPassword);
            }
        }

        #endregion public методы
    }

    #endregion Request_BalanceLorraRel

    #region Response_BalanceLorraRel

    public class Response_BalanceLorraRel : BalanceLorraRel
    {
        #region BaseDTO

        /// <summary>
        /// Описание ошибки
        /// </summary>
        [SignedMember]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Баланс
        /// </summary>
        [SignedMember]
        public decimal Balance { get; set; }

        #endregion BaseDTO

        public Response_BalanceLorraRel()
            : base()
        { }

        /// <summary>
        /// This response has no boolean Result; it carries only the error text and the balance,
        /// stored as given.
        /// </summary>
        public Response_BalanceLorraRel(string errorDescription, decimal balance)
        {
            ErrorDescription = errorDescription;
            Balance = balance;
        }

        #region public override

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        #endregion public override
    }

    #endregion Response_BalanceLorraRel

    #endregion BalanceLorraRel

    #region SendPaymentLorraRel

    public abstract class SendPaymentLorraRel : BaseDTO
    {
        #region BaseDTO

        public override string RequestType
        {
            // Literal code "51.0" for the payment-sending exchange.
            get { return "51.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        #endregion BaseDTO

        public SendPaymentLorraRel()
            : base()
        { }
    }

    #region Request_SendPaymentLorraRel

    public class Request_SendPaymentLorraRel : SendPaymentLorraRel
    {
        #region BaseDTO

        [SignedMember]
        public string LorraRelPhone { get; set; }

        [SignedMember]
        public string LorraRelPassword { get; set; }

        /// <summary>
        /// Payment object of type KitPayment; IsValid does not look at it, so a request with a null
        /// Payment still validates when both credentials are set.
        /// </summary>
        [SignedMember]
        public KitPayment Payment { get; set; }

        #endregion BaseDTO

        public Request_SendPaymentLorraRel()
            : base()
        { }

        /// <summary>
        /// Stores credentials and the payment reference as passed; the payment object is not
        /// copied.
        /// </summary>
        public Request_SendPaymentLorraRel(string phone, string password, KitPayment payment)
        {
            LorraRelPhone = phone;
            LorraRelPassword = password;
            Payment = payment;
        }

        #region public методы

        public override bool IsValid
        {
            get
            {
                // Only the two credential strings decide validity.
                return !string.IsNullOrEmpty(LorraRelPhone)
                    && !string.IsNullOrEmpty(LorraRelPassword);
            }
        }

        #endregion public методы
    }

    #endregion Request_SendPaymentLorraRel

    #region Response_SendPaymentLorraRel

    public class Response_SendPaymentLorraRel : SendPaymentLorraRel
    {
        #region BaseDTO

        /// <summary>
        /// Property named after its own type PaymentResult, which C# allows; the meaning of the
        /// name is resolved from context as either the property or the type.
        /// </summary>
        [SignedMember]
        public PaymentResult PaymentResult { get; set; }

        #endregion BaseDTO

        public Response_SendPaymentLorraRel()
            : base()
        { }

        public Response_SendPaymentLorraRel(PaymentResult result)
        {
            // Keeps the result reference as passed; null is accepted.
            PaymentResult = result;
        }

        #region public override

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        #endregion public override
    }

    #endregion Response_SendPaymentLorraRel

    #endregion SendPaymentLorraRel

    #region GetReportLorraRel

    public abstract class GetReportLorraRel : BaseDTO
    {
        #region BaseDTO

        public override string RequestType
        {
            // Literal code "52.0" for the report exchange.
            get { return "52.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        #endregion BaseDTO

        public GetReportLorraRel()
            : base()
        { }
    }

    #region Request_GetReportLorraRel

    public class Request_GetReportLorraRel : GetReportLorraRel
    {
        #region BaseDTO

        [SignedMember]
        public string LorraRelPhone { get; set; }

        [SignedMember]
        public string LorraRelPassword { get; set; }

        /// <summary>
        /// Int selector with no range check; IsValid ignores it, so 0 or negative values are
        /// accepted.
        /// </summary>
        [SignedMember]
        public int ReportType { get; set; }

        #endregion BaseDTO

        public Request_GetReportLorraRel()
            : base()
        { }

        public Request_GetReportLorraRel(string phone, string password, int reportType)
        {
            LorraRelPhone = phone;
            LorraRelPassword = password;
            ReportType = reportType;
        }

        #region public методы

        public override bool IsValid
        {
            get
            {
                // Validity depends on the credentials alone, not on ReportType.
                return !string.IsNullOrEmpty(LorraRelPhone)
                    && !string.IsNullOrEmpty(LorraRelPassword);
            }
        }

        #endregion public методы
    }

    #endregion Request_GetReportLorraRel

    #region Response_GetReportLorraRel

    public class Response_GetReportLorraRel : GetReportLorraRel
    {
        #region BaseDTO

        [SignedMember]
        public ReportRow[] Rows { get; set; }

        #endregion BaseDTO

        public Response_GetReportLorraRel()
            : base()
        { }

        public Response_GetReportLorraRel(ReportRow[] rows)
        {
            // Rows is stored by reference; null and empty arrays are both accepted.
            Rows = rows;
        }

        #region public override

        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        #endregion public override
    }

    #endregion Response_GetReportLorraRel

    #endregion GetReportLorraRel

    #region BlackList

	/// <summary>
	/// Получить черный список
	/// </summary>
	public abstract class BlackList : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "53.0", shared by the list request and its response.
		    get { return "53.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public BlackList()
    		:base()
    	{}
    }

	#region Request_BlackList
	/// <summary>
	/// Запрос на получение черного списка
	/// </summary>
	public class Request_BlackList : BlackList
	{
		#region BaseDTO

		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

        public Request_BlackList() 
            : base() 
        { 
        }

        public Request_BlackList(long terminal_id)
        {
			TerminalID = terminal_id;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Only 0 is rejected.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    }
	#endregion Request_BlackList
    
    #region Response_BlackList
	/// <summary>
	/// Ответ на запрос черного списка
	/// </summary>
	public class Response_BlackList : BlackList
    {
    	#region BaseDTO
            
        /// <summary>
        /// Array of account numbers kept as strings, so any formatting is preserved as sent.
        /// </summary>
        [SignedMember]
        public string[] AccountNumbers { get; set; }
    				
    	#endregion BaseDTO
    
        public Response_BlackList()
            : base()
        { 
        }
        
        /// <summary>
        /// The array is stored as passed; null and empty arrays are both accepted because IsValid
        /// does not check them.
        /// </summary>
        public Response_BlackList(string[] numbers)
        {
        	AccountNumbers = numbers;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_BlackList
    #endregion BlackList
	
	#region Класс PaymentBase
	/// <summary>
	/// Сохранения платежей на случай налаживания разорвавшехся соединений.
	/// </summary>
	public abstract class PaymentBase : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "54.0", inherited by both Request_PaymentBase and Response_PaymentBase.
		    get { return "54.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public PaymentBase()
    		:base()
    	{}
    }
	#endregion Класс PaymentBase

	#region Request_PaymentBase
	/// <summary>
	/// Запрос на получение платежей для переотправки.
	/// </summary>
	public class Request_PaymentBase : PaymentBase
	{
		#region BaseDTO

		[SignedMember]
		public long TerminalID { get; set; }
		/// <summary>
		/// Unlike TerminalID, this property carries no SignedMember attribute; the parameterless
		/// constructor leaves it at DateTime.MinValue, and IsValid does not look at it.
		/// </summary>
		public DateTime LastPaymentDateTime { get; set; }
		#endregion BaseDTO

        public Request_PaymentBase() 
            : base() 
        { 
        }

		/// <summary>
		/// Sets both the terminal and the reference time; only the terminal affects IsValid.
		/// </summary>
		public Request_PaymentBase(long terminal_id,DateTime lastPaymentDateTime)
        {
			TerminalID = terminal_id;
			LastPaymentDateTime = lastPaymentDateTime;
		}

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// A request with TerminalID 0 fails whatever LastPaymentDateTime holds.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы

    }
	#endregion Request_PaymentBase
    
    #region Response_PaymentBase
	public class Response_PaymentBase : PaymentBase
    {
    	#region BaseDTO

		/// <summary>
		/// List of ArchivalPayment, also without SignedMember; the constructor keeps the same list
		/// instance it is given.
		/// </summary>
		public List<ArchivalPayment> Payments { get; set; }
		
    	#endregion BaseDTO
    
        public Response_PaymentBase()
            : base()
        { 
        }

		public Response_PaymentBase(List<ArchivalPayment> payments)
        {
			Payments = payments;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True even when Payments is null.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_PaymentBase
	
	#region UserSmsDenyBase
	/// <summary>
	/// Проверка ограничения по количеству смс на одного пользователя
	/// </summary>
	public abstract class UserSmsDenyBase : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "55.0" for the SMS-limit exchange.
		    get { return "55.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public UserSmsDenyBase()
    		:base()
    	{}
    }

	#region Request_UserSmsDeny
	public class Request_UserSmsDeny : UserSmsDenyBase
	{
		#region BaseDTO

		/// <summary>
		/// Terminal identifier; the only field IsValid checks.
		/// </summary>
		[SignedMember]
		public long TerminalID { get; set; }
		/// <summary>
		/// Phone number carried with the request but not validated.
		/// </summary>
		[SignedMember]
		public string PhoneNumber { get; set; }

		#endregion BaseDTO

        public Request_UserSmsDeny() 
            : base() 
        { 
        }

		/// <summary>
		/// The phone parameter is named Phone, with a capital letter, and is assigned to
		/// PhoneNumber.
		/// </summary>
		public Request_UserSmsDeny(long terminal_id, string Phone)
        {
			TerminalID = terminal_id;
			PhoneNumber = Phone;
		}

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Only TerminalID is checked; PhoneNumber may be null or empty and the request
				// still validates.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы

    }
	#endregion Request_UserSmsDeny
    
    #region Response_UserSmsDeny
	public class Response_UserSmsDeny : UserSmsDenyBase
    {
    	#region BaseDTO
			
		/// <summary>
		/// Carries no SignedMember attribute, unlike the payload fields of most other responses
		/// here; a default instance reports false.
		/// </summary>
		public bool IsOk { get; set; }
		
    	#endregion BaseDTO
    
        public Response_UserSmsDeny()
            : base()
        { 
        }

		public Response_UserSmsDeny(bool is_ok)
        {
			IsOk = is_ok;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True for every instance, whichever way IsOk is set.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_UserSmsDeny
    #endregion UserSmsDenyBase

	#region Класс GlobalSixthProvider
	/// <summary>
	/// Запрос получения 6-тго мобильного провайдера.
	/// </summary>
	public abstract class GlobalSixthProvider : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "56.0", shared by both subclasses.
		    get { return "56.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public GlobalSixthProvider()
    		:base()
    	{}
    }
	#endregion Класс GlobalSixthProvider

	#region Request_GlobalSixthProvider
	/// <summary>
	/// Запрос получения 6-тго мобильного провайдера
	/// </summary>
	public class Request_GlobalSixthProvider : GlobalSixthProvider
	{
		#region BaseDTO

		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

        public Request_GlobalSixthProvider() 
            : base() 
        { 
        }

        public Request_GlobalSixthProvider(long terminal_id)
        {
			TerminalID = terminal_id;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// 0 fails and all other identifiers pass.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_GlobalSixthProvider
    
    #region Response_GlobalSixthProvider
	public class Response_GlobalSixthProvider : GlobalSixthProvider
    {
    	#region BaseDTO
            
        /// <summary>
        /// A single provider value carried as a string and stored as given.
        /// </summary>
        [SignedMember]
        public string Top6Provider { get; set; }
    				
    	#endregion BaseDTO
    
        public Response_GlobalSixthProvider()
            : base()
        { 
        }
        
        public Response_GlobalSixthProvider(string top6Provider)
        {
        	Top6Provider = top6Provider;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True even when Top6Provider is null.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_GlobalSixthProvider
	
	#region Класс MoreTopProvider
	/// <summary>
	/// Запрос получения Больше популярных провайдеров.
	/// </summary>
	public abstract class MoreTopProvider : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "57.0" for this exchange.
		    get { return "57.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public MoreTopProvider()
    		:base()
    	{}
    }
	#endregion Класс MoreTopProvider

	#region Request_MoreTopProvider
	/// <summary>
	/// Запрос получения Больше популярных провайдеров
	/// </summary>
	public class Request_MoreTopProvider : MoreTopProvider
	{
		#region BaseDTO

		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

        public Request_MoreTopProvider() 
            : base() 
        { 
        }

        public Request_MoreTopProvider(long terminal_id)
        {
			TerminalID = terminal_id;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Same zero check as the other terminal-keyed requests.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_MoreTopProvider
    
    #region Response_MoreTopProvider
	public class Response_MoreTopProvider : MoreTopProvider
    {
    	#region BaseDTO
            
        /// <summary>
        /// A long array whose property shares the abstract base's name MoreTopProvider; inside this
        /// class the simple name refers to the property.
        /// </summary>
        [SignedMember]
        public long[] MoreTopProvider { get; set; }
    				
    	#endregion BaseDTO
    
        public Response_MoreTopProvider()
            : base()
        { 
        }
        
        public Response_MoreTopProvider(long[] moreTopProvider)
        {
        	// The this. qualifier makes the assignment target explicit, given the clash with the
        	// base type's name; the array is stored by reference.
        	this.MoreTopProvider = moreTopProvider;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_MoreTopProvider

	#region Класс GetSpeedTrader
	/// <summary>
	/// Запрос получения баланса специального терминала
	/// </summary>
	public abstract class GetSpeedTrader : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "58.0" for the balance query.
		    get { return "58.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public GetSpeedTrader()
    		:base()
    	{}
    }
	#endregion Класс GetSpeedTrader

	#region Request_GetSpeedTrader
	/// <summary>
	/// Запрос получения баланса
	/// </summary>
	public class Request_GetSpeedTrader : GetSpeedTrader
	{
		#region BaseDTO

		/// <summary>
		/// Телефон
		/// </summary>
		[SignedMember]
		public string SpeedTraderPhone { get; set; }

		/// <summary>
		/// Пароль
		/// </summary>
		[SignedMember]
		public string SpeedTraderPassword { get; set; }

		#endregion BaseDTO

        public Request_GetSpeedTrader() 
            : base() 
        { 
        }

        public Request_GetSpeedTrader(string phone, string password)
        {
			SpeedTraderPhone = phone;
			SpeedTraderPassword = password;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Both credentials are required; this request carries no terminal identifier at
				// all.
				return !string.IsNullOrEmpty(SpeedTraderPhone)
					&& !string.IsNullOrEmpty(SpeedTraderPassword);
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_GetSpeedTrader
    
    #region Response_GetSpeedTrader
	public class Response_GetSpeedTrader : GetSpeedTrader
    {
    	#region BaseDTO
            
        /// <summary>
		/// True - если запрос успешно выполнен
		/// </summary>
		[SignedMember]
		public bool Result { get; set; }
		
		/// <summary>
		/// Описание ошибки, если запрос не был выполнен
		/// </summary>
		[SignedMember]
		public string ErrorDescription { get; set; }
		
		/// <summary>
		/// Баланс
		/// </summary>
		[SignedMember]
		public decimal Balance { get; set; }
		
    	#endregion BaseDTO
    
        public Response_GetSpeedTrader()
            : base()
        { 
        }
        
        /// <summary>
        /// Parameters map in order to Result, ErrorDescription and Balance, and are stored without
        /// any consistency check between them.
        /// </summary>
        public Response_GetSpeedTrader(bool result, string errorDescription, decimal balance)
        {
        	Result = result;
        	ErrorDescription = errorDescription;
        	Balance = balance;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	// True for every instance, so a failed query with Result false still counts as
            	// valid.
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_GetSpeedTrader

	#region Класс SpeedTraderWriteOff
	/// <summary>
	/// Запрос списания баланса специального терминала
	/// </summary>
	public abstract class SpeedTraderWriteOff : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "59.0" for the write-off exchange.
		    get { return "59.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public SpeedTraderWriteOff()
    		:base()
    	{}
    }
	#endregion Класс SpeedTraderWriteOff

	#region Request_SpeedTraderWriteOff
	/// <summary>
	/// Запрос списания баланса
	/// </summary>
	public class Request_SpeedTraderWriteOff : SpeedTraderWriteOff
	{
		#region BaseDTO

		/// <summary>
		/// Телефон
		/// </summary>
		[SignedMember]
		public string SpeedTraderPhone { get; set; }

		/// <summary>
		/// Пароль
		/// </summary>
		[SignedMember]
		public string SpeedTraderPassword { get; set; }

		/// <summary>
		/// True - если запрос тестовый
		/// </summary>
		[SignedMember]
		public bool TestOnly { get; set; }

		/// <summary>
		/// Кии-номер терминала
		/// </summary>
		[SignedMember]
		public long TerminalId { get; set; }

		/// <summary>
		/// Сумма
		/// </summary>
		[SignedMember]
		public decimal Summ { get; set; }
		
		#endregion BaseDTO

        public Request_SpeedTraderWriteOff() 
            : base() 
        { 
        }

        /// <summary>
        /// Argument order is phone, password, test flag, terminal, sum, matching the order in which
        /// the properties are declared.
        /// </summary>
        public Request_SpeedTraderWriteOff(
			string phone, 
			string password, 
			bool testOnly,
			long terminal,
			decimal sum
			)
        {
			SpeedTraderPhone = phone;
			SpeedTraderPassword = password;
			TestOnly = testOnly;
			TerminalId = terminal;
			Summ = sum;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// All four conditions must hold: with phone and password set, TerminalId 42 and
				// Summ 0.01 the request passes; the same request with Summ 0 or -5 fails because
				// the sum must be strictly positive. TestOnly plays no part in the check.
				return !string.IsNullOrEmpty(SpeedTraderPhone)
					&& !string.IsNullOrEmpty(SpeedTraderPassword)
					&& (TerminalId != 0)
					&& (Summ > 0);
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_SpeedTraderWriteOff
    
    #region Response_SpeedTraderWriteOff
	public class Response_SpeedTraderWriteOff : SpeedTraderWriteOff
    {
    	#region BaseDTO
            
        /// <summary>
		/// True - если запрос успешно выполнен
		/// </summary>
		[SignedMember]
		public bool Result { get; set; }
		
		/// <summary>
		/// Описание ошибки, если запрос не был выполнен
		/// </summary>
		[SignedMember]
		public string ErrorDescription { get; set; }
		
		/// <summary>
		/// Остаток
		/// </summary>
		[SignedMember]
		public decimal Balance { get; set; }
		
    	#endregion BaseDTO
    
        public Response_SpeedTraderWriteOff()
            : base()
        { 
        }
        
        /// <summary>
        /// Same shape as Response_GetSpeedTrader; a default instance has Result false, a null error
        /// text and a zero balance.
        /// </summary>
        public Response_SpeedTraderWriteOff(bool result, string errorDescription, decimal balance)
        {
        	Result = result;
        	ErrorDescription = errorDescription;
        	Balance = balance;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_SpeedTraderWriteOff

	#region Класс SpeedTraderRegistration
	/// <summary>
	/// Запрос регистрации специального терминала
	/// </summary>
	public abstract class SpeedTraderRegistration : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "60.0" for the registration exchange.
		    get { return "60.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public SpeedTraderRegistration()
    		:base()
    	{}
    }
	#endregion Класс SpeedTraderRegistration

	#region Request_SpeedTraderRegistration
	/// <summary>
	/// Запрос регистрации
	/// </summary>
	public class Request_SpeedTraderRegistration : SpeedTraderRegistration
	{
		#region BaseDTO

		/// <summary>
		/// Телефон
		/// </summary>
		[SignedMember]
		public string SpeedTraderPhone { get; set; }

		#endregion BaseDTO

        public Request_SpeedTraderRegistration() 
            : base() 
        { 
        }

        public Request_SpeedTraderRegistration(string phone)
        {
			SpeedTraderPhone = phone;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Only the phone is required; whitespace-only strings pass because IsNullOrEmpty
				// does not trim.
				return !string.IsNullOrEmpty(SpeedTraderPhone);
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_SpeedTraderRegistration
    
    #region Response_SpeedTraderRegistration
	public class Response_SpeedTraderRegistration : SpeedTraderRegistration
    {
    	#region BaseDTO
            
        /// <summary>
		/// Результат выполнения запроса 
		/// 0 - запрос выполнен успешно
		/// 1 - обнаружен специальный терминал
		/// 2 - происходила ошибка парсинга
		/// 3 - ошибка доступа к Web-серверу
		/// </summary>
		[SignedMember]
		public long Result { get; set; }
		
    	#endregion BaseDTO
    
        public Response_SpeedTraderRegistration()
            : base()
        { 
        }
        
        /// <summary>
        /// Result is a long code; the constructor accepts any value, not only the ones listed on
        /// the property.
        /// </summary>
        public Response_SpeedTraderRegistration(long result)
        {
        	Result = result;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_SpeedTraderRegistration

	#region Класс SpeedTraderRemindPassword
	/// <summary>
	/// Запрос напоминания пароля специального терминала
	/// </summary>
	public abstract class SpeedTraderRemindPassword : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "61.0" for the password-reminder exchange.
		    get { return "61.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public SpeedTraderRemindPassword()
    		:base()
    	{}
    }
	#endregion Класс SpeedTraderRemindPassword

	#region Request_SpeedTraderRemindPassword
	/// <summary>
	/// Запрос напоминания пароля
	/// </summary>
	public class Request_SpeedTraderRemindPassword : SpeedTraderRemindPassword
	{
		#region BaseDTO

		/// <summary>
		/// Телефон
		/// </summary>
		[SignedMember]
		public string SpeedTraderPhone { get; set; }

		#endregion BaseDTO

        public Request_SpeedTraderRemindPassword() 
            : base() 
        { 
        }

        public Request_SpeedTraderRemindPassword(string phone)
        {
			SpeedTraderPhone = phone;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// Same single-phone rule as the registration request: null or "" fails.
				return !string.IsNullOrEmpty(SpeedTraderPhone);
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_SpeedTraderRemindPassword
    
    #region Response_SpeedTraderRemindPassword
	public class Response_SpeedTraderRemindPassword : SpeedTraderRemindPassword
    {
    	#region BaseDTO
            
        /// <summary>
		/// Результат выполнения запроса 
		/// 0 - запрос выполнен успешно
		/// 1 - обнаружен специальный терминал
		/// 2 - происходила ошибка парсинга
		/// 3 - ошибка доступа к Web-серверу
		/// </summary>
		[SignedMember]
		public long Result { get; set; }

    	#endregion BaseDTO
    
        public Response_SpeedTraderRemindPassword()
            : base()
        { 
        }
        
        /// <summary>
        /// Stores the code as given, with no range check.
        /// </summary>
        public Response_SpeedTraderRemindPassword(long result)
        {
        	Result = result;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_SpeedTraderRemindPassword

	#region Класс QiwiPredprocessing
	/// <summary>
	/// Запрос есть ли проблемные платежи киви на данном терминале 
	/// </summary>
	public abstract class QiwiPredprocessing : BaseDTO
	{
		#region BaseDTO

		public override string RequestType
		{
		    // Literal code "62.0", shared by request and response.
		    get { return "62.0"; }
		}
		
		public override string ExtensionData
		{
		    get { return string.Empty; }
		}

        #endregion BaseDTO
    	
        public QiwiPredprocessing()
    		:base()
    	{}
    }
	#endregion Класс QiwiPredprocessing

	#region Request_QiwiPredprocessing
	/// <summary>
	/// Запрос есть ли проблемные платежи киви на данном терминале 
	/// </summary>
	public class Request_QiwiPredprocessing : QiwiPredprocessing
	{
		#region BaseDTO

		/// <summary>
		/// Номер терминала
		/// </summary>
		[SignedMember]
		public long TerminalID { get; set; }

		#endregion BaseDTO

        public Request_QiwiPredprocessing() 
            : base() 
        { 
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Request_QiwiPredprocessing"/>.
        /// </summary>
        /// <param name="terminal_id">Номер терминала.</param>
        public Request_QiwiPredprocessing(long terminal_id)
        {
			TerminalID = terminal_id;
        }

		#region public методы

        public override bool IsValid
        {
        	get 
        	{
				// 0 fails; any other terminal number passes.
				if (TerminalID == 0)
				{
					return false;
				}
				return true;
        	}
        }

        #endregion public методы
    
    }
	#endregion Request_QiwiPredprocessing
    
    #region Response_QiwiPredprocessing
	public class Response_QiwiPredprocessing : QiwiPredprocessing
    {
    	#region BaseDTO
            
        /// <summary>
		/// Ответ
		/// </summary>
		[SignedMember]
        public bool Answer { get; set; }
		
    	#endregion BaseDTO
    
        public Response_QiwiPredprocessing()
            : base()
        { 
        }
        
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Response_QiwiPredprocessing"/>.
        /// </summary>
        /// <param name="a">Ответ.</param>
        public Response_QiwiPredprocessing(bool a)
        {
			// Answer is the only payload; a default instance reports false.
			Answer = a;
        }

        #region public override

        public override bool IsValid
        {
        	get 
        	{
            	return true;
        	}
        }

        #endregion public override

    }
    #endregion Response_QiwiPredprocessing

    #region Класс AuthorizeTrader
    /// <summary>
    /// Запрос авторизации кассира
    /// </summary>
    public abstract class AuthorizeTrader : BaseDTO
    {
        #region BaseDTO

        public override string RequestType
        {
            // Literal code "63.0" for the authorisation request.
            get { return "63.0"; }
        }

        public override string ExtensionData
        {
            get { return string.Empty; }
        }

        #endregion BaseDTO

        public AuthorizeTrader()
            : base()
        { }
    }
    #endregion Класс AuthorizeTrader

    #region Request_AuthorizeTrader
    /// <summary>
    /// Запрос авторизации кассира
    /// </summary>
    public class Request_AuthorizeTrader : AuthorizeTrader
    {
        #region BaseDTO

        /// <summary>
        /// Телефон
        /// </summary>
        [SignedMember]
        public string Phone { get; set; }
        /// <summary>
        /// Пароль
        /// </summary>
        [SignedMember]
        public string Password { get; set; }

        #endregion BaseDTO

        public Request_AuthorizeTrader()
            : base()
        { }

        /// <summary>
        /// Stores both credentials as passed; checking happens only in IsValid.
        /// </summary>
        public Request_AuthorizeTrader(string phone, string password)
        {
            Phone = phone;
            Password = password;
        }

        #region public методы

        public override bool IsValid
        {
            get
            {
                // Either credential missing makes the request invalid: a null phone or a ""
                // password both give false.
                if (string.IsNullOrEmpty(Phone) || string.IsNullOrEmpty(Password))
                {
                    return false;
                }
                return true;
            }
        }

        #endregion public методы

    }
    #endregion Request_AuthorizeTrader
}
