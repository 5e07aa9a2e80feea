/*
 * Defines request/response message pairs for a client-server exchange, plus a mapper that drives
 * one payment exchange. Each operation has an abstract class deriving from BaseDTO that fixes a
 * RequestType string and returns String.Empty for ExtensionData. Its Request_ and Response_
 * subclasses inherit both, so each half of an exchange reports the same type code. Requests hold
 * the inputs and responses hold the result, often in a property named Answer. Each class's IsValid
 * override decides whether an instance's contents are acceptable. ProcessPaymentMapper at the end
 * builds a payment request from a collection, returns it through getDTO and reads the reply in
 * Process.
 */
using System;
using System.Collections.Generic;
using ClientServer;
using ClientServer.RenneBex;

namespace DataTransferObjects
{
	#region SpeedTraderDateTime DTO

	/// <summary>
	/// Fixing RequestType in this shared base, rather than in each subclass, keeps the request and
	/// response of this exchange on the same code "65.0". The same layout repeats for every
	/// operation below, each with its own code.
	/// </summary>
	public abstract class SpeedTraderDateTime : BaseDTO
	{
		public override string RequestType
		{
			get { return "65.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	/// <summary>
	/// The request carries no fields and IsValid is always true, so every instance is accepted. Its
	/// type code alone identifies what is being asked.
	/// </summary>
	public class Request_SpeedTraderDateTime : SpeedTraderDateTime
	{
		#region BaseDTO Members

		public override bool IsValid
		{
			get { return true; }
		}

		#endregion	// BaseDTO Members

	}

	public class Response_SpeedTraderDateTime : SpeedTraderDateTime
	{
		public DateTime Answer { get; set; }

		public Response_SpeedTraderDateTime() { }

		/// <summary>
		/// The DateTime is stored exactly as passed, including its Kind; no conversion happens
		/// here.
		/// </summary>
		public Response_SpeedTraderDateTime(DateTime sdt)
		{
			Answer = sdt;
		}

		#region BaseDTO Members

		public override bool IsValid
		{
			get { return true; }
		}

		#endregion	// BaseDTO Members

	}

	#endregion	// SpeedTraderDateTime DTO

	#region GetDailyCurrencyRate DTO

	public abstract class GetDailyCurrencyRate : BaseDTO
	{
		public override string RequestType
		{
			get { return "66.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetDailyCurrencyRate
		: GetDailyCurrencyRate
	{
		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetDailyCurrencyRate
		: GetDailyCurrencyRate
	{
		/// <summary>
		/// Rows stays null when the parameterless constructor is used, and IsValid still returns
		/// true. Code reading Rows has to handle null.
		/// </summary>
		[SignedMember]
		public DailyCurrencyRate[] Rows { get; set; }

		public Response_GetDailyCurrencyRate() { }

		public Response_GetDailyCurrencyRate(DailyCurrencyRate[] rows)
		{
			Rows = rows;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region GetCurrencyRateBalance DTO

	public abstract class GetCurrencyRateBalance : BaseDTO
	{
		public override string RequestType
		{
			get { return "67.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetCurrencyRateBalance
		: GetCurrencyRateBalance
	{
		/// <summary>
		/// TraderID is the only input. IsValid returns true even when it is 0, unlike the
		/// TerminalID requests further down, which reject 0.
		/// </summary>
		[SignedMember]
		public Int64 TraderID { get; set; }

		public Request_GetCurrencyRateBalance() { }

		public Request_GetCurrencyRateBalance(Int64 traderId)
		{
			TraderID = traderId;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetCurrencyRateBalance
		: GetCurrencyRateBalance
	{
		[SignedMember]
		public CurrencyRateBalanceResponse Answer { get; set; }

		public Response_GetCurrencyRateBalance() { }

		public Response_GetCurrencyRateBalance(CurrencyRateBalanceResponse crbr)
		{
			Answer = crbr;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region GetNextCurrencyRateBalance DTO

	public abstract class GetNextCurrencyRateBalance : BaseDTO
	{
		public override string RequestType
		{
			get { return "68.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	/// <summary>
	/// Same shape as the GetCurrencyRateBalance pair, and both responses use
	/// CurrencyRateBalanceResponse. Only the RequestType "68.0" versus "67.0" tells the two
	/// exchanges apart.
	/// </summary>
	public class Request_GetNextCurrencyRateBalance
		: GetNextCurrencyRateBalance
	{
		[SignedMember]
		public Int64 TraderID { get; set; }

		public Request_GetNextCurrencyRateBalance() { }

		public Request_GetNextCurrencyRateBalance(Int64 traderId)
		{
			TraderID = traderId;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetNextCurrencyRateBalance
		: GetNextCurrencyRateBalance
	{
		[SignedMember]
		public CurrencyRateBalanceResponse Answer { get; set; }

		public Response_GetNextCurrencyRateBalance() { }

		public Response_GetNextCurrencyRateBalance(CurrencyRateBalanceResponse crbr)
		{
			Answer = crbr;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region GetLastChatMessages DTO

	public abstract class GetLastChatMessages : BaseDTO
	{
		public override string RequestType
		{
			get { return "69.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	/// <summary>
	/// There are no inputs; any instance is valid.
	/// </summary>
	public class Request_GetLastChatMessages : GetLastChatMessages
	{
		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetLastChatMessages : GetLastChatMessages
	{
		[SignedMember]
		public String[] Answer { get; set; }

		public Response_GetLastChatMessages() { }

		public Response_GetLastChatMessages(String[] answer)
		{
			Answer = answer;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region GetLoggedInUsers DTO

	public abstract class GetLoggedInUsers : BaseDTO
	{
		public override string RequestType
		{
			get { return "70.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetLoggedInUsers : GetLoggedInUsers
	{
		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetLoggedInUsers : GetLoggedInUsers
	{
		[SignedMember]
		public String[] Answer { get; set; }

		public Response_GetLoggedInUsers() { }

		public Response_GetLoggedInUsers(String[] answer)
		{
			Answer = answer;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region MakeDealSpeedTrader DTO

	public abstract class MakeDealSpeedTrader : BaseDTO
	{
		public override string RequestType
		{
			get { return "71.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_MakeDealSpeedTrader
		: MakeDealSpeedTrader
	{
		/// <summary>
		/// Of the nine inputs, only TraderId and Currency carry SignedMember; Amount, Factor, the
		/// two times, FundRate, FundType and HallType do not.
		/// </summary>
		[SignedMember]
		public Int64 TraderId { get; set; }
		[SignedMember]
		public Int32 Currency { get; set; }
		public Decimal Amount { get; set; }
		public Int32 Factor { get; set; }
		public DateTime ClientTime { get; set; }
		public DateTime RealClientTime { get; set; }
		public decimal FundRate { get; set; }
		public byte FundType { get; set; }
        public byte HallType { get; set; }

		public Request_MakeDealSpeedTrader() { }

		/// <summary>
		/// The arguments are assigned in parameter order. Currency and Factor are both Int32,
		/// ClientTime and RealClientTime are both DateTime, and FundType and HallType are both
		/// byte. Swapping either argument in a pair still compiles and silently stores the values
		/// in the wrong properties.
		/// </summary>
		public Request_MakeDealSpeedTrader(Int64 traderId, Int32 currency, Decimal amount, Int32 factor, DateTime clientTime, DateTime realClientTime, decimal fundRate, byte fundType, byte hallType)
		{
			TraderId = traderId;
			Currency = currency;
			Amount = amount;
			Factor = factor;
			ClientTime = clientTime;
			RealClientTime = realClientTime;
			FundRate = fundRate;
			FundType = fundType;
			HallType = hallType;
		}

		#region BaseDTO members
		/// <summary>
		/// No input is checked here, so an instance with Amount = 0 or TraderId = 0 is still valid.
		/// </summary>
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_MakeDealSpeedTrader : MakeDealSpeedTrader
	{
		[SignedMember]
		public Int64 Result { get; set; }

		public Response_MakeDealSpeedTrader() { }

		public Response_MakeDealSpeedTrader(Int64 result)
		{
			Result = result;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region CreateDemoTrader DTO

	public abstract class CreateDemoTrader : BaseDTO
	{
		public override string RequestType
		{
			get { return "72.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_CreateDemoTrader
		: CreateDemoTrader
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_CreateDemoTrader() { }

		public Request_CreateDemoTrader(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		public override bool IsValid
		{
			// Only the exact value 0 is rejected. TerminalID = -1 passes and TerminalID = 0 fails.
			// The same != 0 rule recurs in the banner, gateway, registry, banknote, cash-register
			// and no-work requests.
			get { return TerminalID != 0; }
		}
		#endregion
	}

	public class Response_CreateDemoTrader
		: CreateDemoTrader
	{
		/// <summary>
		/// Result is not marked SignedMember, unlike the request's TerminalID.
		/// </summary>
		public Int64 Result { get; set; }

		public Response_CreateDemoTrader() { }

		public Response_CreateDemoTrader(Int64 result)
		{
			Result = result;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region LastTraderProfit DTO

	public abstract class GetLastTraderProfit : BaseDTO
	{
		public override string RequestType
		{
			get { return "73.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetLastTraderProfit : GetLastTraderProfit
	{
		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetLastTraderProfit : GetLastTraderProfit
	{
		[SignedMember]
		public String[] Answer { get; set; }

		public Response_GetLastTraderProfit() { }

		public Response_GetLastTraderProfit(String[] answer)
		{
			Answer = answer;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region MaxTraderProfit DTO

	public abstract class GetMaxTraderProfit : BaseDTO
	{
		public override string RequestType
		{
			get { return "74.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetMaxTraderProfit : GetMaxTraderProfit
	{
		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_GetMaxTraderProfit : GetMaxTraderProfit
	{
		[SignedMember]
		public String[] Answer { get; set; }

		public Response_GetMaxTraderProfit() { }

		public Response_GetMaxTraderProfit(String[] answer)
		{
			Answer = answer;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region STBannerVisibility DTO

	public abstract class GetSTBannerVisibility : BaseDTO
	{
		public override string RequestType
		{
			get { return "75.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetSTBannerVisibility
		: GetSTBannerVisibility
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_GetSTBannerVisibility() { }

		public Request_GetSTBannerVisibility(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		/// <summary>
		/// Same rule as Request_CreateDemoTrader: any non-zero TerminalID, negative included, makes
		/// the request valid.
		/// </summary>
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_GetSTBannerVisibility
		: GetSTBannerVisibility
	{
		[SignedMember]
		public bool Answer { get; set; }

		public Response_GetSTBannerVisibility() { }

		public Response_GetSTBannerVisibility(bool a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region CityGwAccess DTO

	public abstract class CityGwAccess : BaseDTO
	{
		public override string RequestType
		{
			get { return "76.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_CityGwAccess
		: CityGwAccess
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_CityGwAccess() { }

		public Request_CityGwAccess(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_CityGwAccess
		: CityGwAccess
	{
		[SignedMember]
		public bool Answer { get; set; }

		public Response_CityGwAccess() { }

		public Response_CityGwAccess(bool a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region Bdpn DTO

	public abstract class Bdpn : BaseDTO
	{
		public override string RequestType
		{
			get { return "77.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_Bdpn
		: Bdpn
	{
		[SignedMember]
		public String AccountNumber { get; set; }

		public Request_Bdpn() { }

		public Request_Bdpn(String account)
		{
			AccountNumber = account;
		}

		#region BaseDTO members
		/// <summary>
		/// A null or empty AccountNumber is invalid. A whitespace-only value such as " " passes
		/// because String.IsNullOrEmpty does not trim.
		/// </summary>
		public override bool IsValid { get { return !String.IsNullOrEmpty(AccountNumber); } }
		#endregion
	}

	public class Response_Bdpn
		: Bdpn
	{
		[SignedMember]
		public bool Answer { get; set; }
		[SignedMember]
		public String ServiceId { get; set; }

		public Response_Bdpn() { }

		/// <summary>
		/// The response carries two signed values, the boolean outcome and a ServiceId string.
		/// IsValid accepts a null ServiceId.
		/// </summary>
		public Response_Bdpn(bool result, String serviceId)
		{
			Answer = result;
			ServiceId = serviceId;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region RegistrySetting DTO

	public abstract class RegistrySetting : BaseDTO
	{
		public override string RequestType
		{
			get { return "78.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_RegistrySetting
		: RegistrySetting
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_RegistrySetting() { }

		public Request_RegistrySetting(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_RegistrySetting
		: RegistrySetting
	{
		[SignedMember]
		public String Answer { get; set; }

		public Response_RegistrySetting() { }

		public Response_RegistrySetting(String a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region BanknotesSetting DTO

	public abstract class BanknotesSetting : BaseDTO
	{
		public override string RequestType
		{
			get { return "79.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_BanknotesSetting
		: BanknotesSetting
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_BanknotesSetting() { }

		public Request_BanknotesSetting(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_BanknotesSetting
		: BanknotesSetting
	{
		/// <summary>
		/// The dictionary maps int keys to bool values. It is null after the parameterless
		/// constructor, and IsValid does not check it.
		/// </summary>
		[SignedMember]
		public Dictionary<int, bool> Answer { get; set; }

		public Response_BanknotesSetting() { }

		public Response_BanknotesSetting(Dictionary<int, bool> a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region KarTelTariff DTO

	public abstract class KarTelTariff : BaseDTO
	{
		public override string RequestType
		{
			get { return "80.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_KarTelTariff
		: KarTelTariff
	{
		/// <summary>
		/// Only PhoneNumber carries SignedMember, but IsValid requires both strings.
		/// </summary>
		[SignedMember]
		public String PhoneNumber { get; set; }
		public String TariffCode { get; set; }

		public Request_KarTelTariff() { }

		public Request_KarTelTariff(String phoneNumber, String tariffCode)
		{
			PhoneNumber = phoneNumber;
			TariffCode = tariffCode;
		}

		#region BaseDTO members
		public override bool IsValid
		{
			get
			{
				// Either string being null or empty makes the request invalid. For example,
				// PhoneNumber "x" with TariffCode null returns false, and "x" with "y" returns
				// true.
				if(String.IsNullOrEmpty(PhoneNumber) || String.IsNullOrEmpty(TariffCode))
					return false;
				return true;
			}
		}
		#endregion
	}

	public class Response_KarTelTariff
		: KarTelTariff
	{
		[SignedMember]
		public bool Answer { get; set; }

		public Response_KarTelTariff() { }

		public Response_KarTelTariff(bool a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region GetChurchBannerVisibility DTO

	public abstract class GetChurchBannerVisibility : BaseDTO
	{
		public override string RequestType
		{
			get { return "81.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetChurchBannerVisibility
		: GetChurchBannerVisibility
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_GetChurchBannerVisibility() { }

		public Request_GetChurchBannerVisibility(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_GetChurchBannerVisibility
		: GetChurchBannerVisibility
	{
		[SignedMember]
		public bool Answer { get; set; }

		public Response_GetChurchBannerVisibility() { }

		public Response_GetChurchBannerVisibility(bool a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region OnlineFiscalServerIsWork DTO

	public abstract class OnlineFiscalServerIsWork : BaseDTO
	{
		public override string RequestType
		{
			get { return "82.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_OnlineFiscalServerIsWork : OnlineFiscalServerIsWork
	{
		[SignedMember]
		public Int64 TerminalId { get; set; }

		public Request_OnlineFiscalServerIsWork() { }

		public Request_OnlineFiscalServerIsWork(Int64 terminalId)
		{
			TerminalId = terminalId;
		}

		#region BaseDTO members
		/// <summary>
		/// TerminalId is not checked, so TerminalId = 0 is valid here, unlike requests that reject
		/// a zero TerminalID.
		/// </summary>
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_OnlineFiscalServerIsWork : OnlineFiscalServerIsWork
	{
		[SignedMember]
		public bool IsWorkFiscalServer { get; set; }

		public Response_OnlineFiscalServerIsWork() { }

		public Response_OnlineFiscalServerIsWork(bool IsWork)
		{
			IsWorkFiscalServer = IsWork;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region OnlineFiscalServerSendCheck DTO

	public abstract class OnlineFiscalServerSendCheck : BaseDTO
	{
		public override string RequestType
		{
			get { return "83.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_OnlineFiscalServerSendCheck : OnlineFiscalServerSendCheck
	{
		[SignedMember]
		public Int64 TerminalId { get; set; }
		[SignedMember]
		public Int64 TransactionId { get; set; }
		/// <summary>
		/// All three inputs are signed. Since IsValid is always true, a null or empty Subjects list
		/// is still accepted.
		/// </summary>
		[SignedMember]
		public List<FiscalCheckPosition> Subjects { get; set; }

		public Request_OnlineFiscalServerSendCheck() { }

		public Request_OnlineFiscalServerSendCheck(Int64 terminalId, Int64 transactionId, List<FiscalCheckPosition> subjects)
		{
			TerminalId = terminalId;
			TransactionId = transactionId;
			Subjects = subjects;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	public class Response_OnlineFiscalServerSendCheck : OnlineFiscalServerSendCheck
	{
		[SignedMember]
		public String Response { get; set; }

		public Response_OnlineFiscalServerSendCheck() { }

		public Response_OnlineFiscalServerSendCheck(String response)
		{
			Response = response;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region CashregisterCheck DTO

	/// <summary>
	/// The three cash-register exchanges use the separate codes "86.0", "86.1" and "86.2". Their
	/// requests differ in what they carry: a List&lt;FiscalSubject&gt;, a
	/// List&lt;FiscalSubject2&gt;, or a single FiscalSubject. None of the members in these three
	/// pairs carries SignedMember.
	/// </summary>
	public abstract class CashregisterCheck : BaseDTO
	{
		public override string RequestType
		{
			get { return "86.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_CashregisterCheck : CashregisterCheck
	{
		public Int64 TerminalID { get; set; }

		public Int64 TransactionId { get; set; }

		public List<FiscalSubject> Subjects { get; set; }

		public Request_CashregisterCheck() { }

		public Request_CashregisterCheck(Int64 terminal_id, Int64 transactionId, List<FiscalSubject> subjects)
		{
			TerminalID = terminal_id;
			TransactionId = transactionId;
			Subjects = subjects;
		}

		#region BaseDTO members
		/// <summary>
		/// Only TerminalID is checked. A null or empty Subjects list with a non-zero terminal is
		/// valid.
		/// </summary>
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_CashregisterCheck : CashregisterCheck
	{
		public String Answer { get; set; }

		public Response_CashregisterCheck() { }

		public Response_CashregisterCheck(String response)
		{
			Answer = response;
		}

		#region BaseDTO members
		/// <summary>
		/// Unlike most responses here, this one is invalid when Answer is null. An empty string
		/// still counts as valid.
		/// </summary>
		public override bool IsValid { get { return Answer != null; } }
		#endregion
	}

	#endregion

	#region StolotoCashregisterCheck DTO

	public abstract class StolotoCashregisterCheck : BaseDTO
	{
		public override string RequestType
		{
			get { return "86.1"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_StolotoCashregisterCheck : StolotoCashregisterCheck
	{
		public Int64 TerminalID { get; set; }

		public Int64 TransactionId { get; set; }

		public List<FiscalSubject2> Subjects { get; set; }

		public Request_StolotoCashregisterCheck() { }

		public Request_StolotoCashregisterCheck(Int64 terminal_id, Int64 transactionId, List<FiscalSubject2> subjects)
		{
			TerminalID = terminal_id;
			TransactionId = transactionId;
			Subjects = subjects;
		}

		#region BaseDTO members
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_StolotoCashregisterCheck : StolotoCashregisterCheck
	{
		public String Answer { get; set; }

		public Response_StolotoCashregisterCheck() { }

		public Response_StolotoCashregisterCheck(String response)
		{
			Answer = response;
		}

		#region BaseDTO members
		/// <summary>
		/// Same null-only rule as Response_CashregisterCheck.
		/// </summary>
		public override bool IsValid { get { return Answer != null; } }
		#endregion
	}

	#endregion

	#region PlayKioskCashregisterCheck DTO

	public abstract class PlayKioskCashregisterCheck : BaseDTO
	{
		public override string RequestType
		{
			get { return "86.2"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_PlayKioskCashregisterCheck : PlayKioskCashregisterCheck
	{
		public Int64 TerminalID { get; set; }

		public Int64 TransactionId { get; set; }

		public FiscalSubject Subject { get; set; }

		public Request_PlayKioskCashregisterCheck() { }

		public Request_PlayKioskCashregisterCheck(Int64 terminal_id, Int64 transactionId, FiscalSubject subject)
		{
			TerminalID = terminal_id;
			TransactionId = transactionId;
			Subject = subject;
		}

		#region BaseDTO members
		/// <summary>
		/// Subject may be null; only a zero TerminalID makes the request invalid.
		/// </summary>
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_PlayKioskCashregisterCheck : PlayKioskCashregisterCheck
	{
		public String Answer { get; set; }

		public Response_PlayKioskCashregisterCheck() { }

		public Response_PlayKioskCashregisterCheck(String response)
		{
			Answer = response;
		}

		#region BaseDTO members
		/// <summary>
		/// Same null-only rule as Response_CashregisterCheck.
		/// </summary>
		public override bool IsValid { get { return Answer != null; } }
		#endregion
	}

	#endregion

	#region EmailCheck DTO

	public abstract class EmailCheck : BaseDTO
	{
		public override string RequestType
		{
			get { return "87.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_EmailCheck
		: EmailCheck
	{
		/// <summary>
		/// Only Email carries SignedMember, but IsValid requires both strings.
		/// </summary>
		[SignedMember]
		public String Email { get; set; }
		public String CheckText { get; set; }

		public Request_EmailCheck() { }

		public Request_EmailCheck(String email, String checkText)
		{
			Email = email;
			CheckText = checkText;
		}

		#region BaseDTO members
		public override bool IsValid 
		{ 
			get 
			{
				// The only check is that both strings are non-empty; Email's format is not
				// checked. For example, Email "abc" with CheckText "t" is valid.
				if (String.IsNullOrEmpty(Email) || String.IsNullOrEmpty(CheckText))
					return false;
				return true;
			} 
		}
		#endregion
	}

	public class Response_EmailCheck
		: EmailCheck
	{
		[SignedMember]
		public bool Answer { get; set; }

		public Response_EmailCheck() { }

		public Response_EmailCheck(bool a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region StoLoto DTO

	public abstract class StoLoto : BaseDTO
	{
		public override string RequestType
		{
			get { return "88.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_StoLoto : StoLoto
	{
		[SignedMember]
		public int MessageID { get; set; }
		public string Request { get; set; }
        public Int64 TerminalID { get; set; }

		public Request_StoLoto() { }

		public Request_StoLoto(int messageID, string request, Int64 terminalID)
		{
			MessageID = messageID;
			Request = request;
			TerminalID = terminalID;
		}

		#region BaseDTO members
		public override bool IsValid
		{
			get
			{
                // MessageID and TerminalID must both be strictly positive, and Request must be
                // non-empty. For example, (5, "x", 0) is invalid because TerminalID is 0, while
                // (5, "x", 1) is valid.
                if (MessageID <= 0 || String.IsNullOrEmpty(Request) || TerminalID <= 0)
					return false;
				return true;
			}
		}
		#endregion
	}

	public class Response_StoLoto : StoLoto
	{
		[SignedMember]
		public String Answer { get; set; }

		public Response_StoLoto() { }

		public Response_StoLoto(String a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region StoLotoPlayer

	public abstract class StoLotoPlayer : BaseDTO
	{
		public override string RequestType
		{
			get { return "88.1"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_StoLotoPlayer : StoLotoPlayer
	{
		/// <summary>
		/// This int property has the same name as the string RequestType inherited from
		/// StoLotoPlayer, so it hides that member. A caller holding a BaseDTO or StoLotoPlayer
		/// reference reads "88.1", while a caller holding a Request_StoLotoPlayer reference reads
		/// this int. Inside this class, the name refers to the int.
		/// </summary>
		[SignedMember]
		public int RequestType { get; set; }
		public string RequestText { get; set; }

		public Request_StoLotoPlayer() { }

		public Request_StoLotoPlayer(int requestType, string requestText)
		{
			RequestType = requestType;
			RequestText = requestText;
		}

		#region BaseDTO members
		public override bool IsValid
		{
			get
			{
				// RequestType here is the int member, so 0 or any negative value fails, as does a
				// null or empty RequestText.
				if (RequestType <= 0 || String.IsNullOrEmpty(RequestText))
					return false;
				return true;
			}
		}
		#endregion
	}

	public class Response_StoLotoPlayer : StoLotoPlayer
	{
		[SignedMember]
		public String Answer { get; set; }

		public Response_StoLotoPlayer() { }

		public Response_StoLotoPlayer(String a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion

	#region KzFiscalization

	public abstract class KzFiscalization : BaseDTO
    {
        public override string RequestType
        {
            get { return "89.0"; }
        }

        public override string ExtensionData
        {
            get { return String.Empty; }
        }
    }

    public class Request_KzFiscalization : KzFiscalization
    {
        /// <summary>
        /// The operation type is written fully qualified. Within this namespace the bare name
        /// KzFiscalization already means the abstract class above, not the
        /// ClientServer.KzFiscalization namespace.
        /// </summary>
        [SignedMember]
        public ClientServer.KzFiscalization.DTO.KzFiscalOperation Operation { get; set; }

        public Request_KzFiscalization()
        {
        }

        public Request_KzFiscalization(ClientServer.KzFiscalization.DTO.KzFiscalOperation operation)
        {
            Operation = operation;
        }

        #region BaseDTO members
        /// <summary>
        /// A non-null Operation is the only requirement; nothing inside it is examined.
        /// </summary>
        public override bool IsValid { get { return Operation != null; } }
        #endregion
    }

    public class Response_KzFiscalization : KzFiscalization
    {
        [SignedMember]
        public string Answer { get; set; }

        public Response_KzFiscalization()
        {
        }

        public Response_KzFiscalization(string answer)
        {
            Answer = answer;
        }

        #region BaseDTO members
        public override bool IsValid
        {
            get { return true; }
        }
        #endregion
    }
	#endregion

	#region BindingsDictionary DTO

	public abstract class BindingsDictionary : BaseDTO
	{
		public override string RequestType
		{
			get { return "90.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_BindingsDictionary
		: BindingsDictionary
	{
		/// <summary>
		/// Only PartNumber carries SignedMember. IsValid accepts any pair, including 0 or negative
		/// values for either field.
		/// </summary>
		[SignedMember]
		public Int32 PartNumber { get; set; }
		public Int32 BufferSize { get; set; }

		public Request_BindingsDictionary() { }

		public Request_BindingsDictionary(Int32 part_number, Int32 buffer_size)
		{
			PartNumber = part_number;
			BufferSize = buffer_size;
		}

		#region BaseDTO members
		public override bool IsValid 
		{ 
			get 
			{
				return true;
			}
		}
		#endregion
	}

	public class Response_BindingsDictionary
		: BindingsDictionary
	{
		[SignedMember]
		public string Answer { get; set; }

		public Response_BindingsDictionary() { }

		public Response_BindingsDictionary(string bindings)
		{
			Answer = bindings;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}
	#endregion
	
	#region GetNoWork

	public abstract class GetNoWorkPing : BaseDTO
	{
		public override string RequestType
		{
			get { return "91.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}

	public class Request_GetNoWorkPing : GetNoWorkPing
	{
		[SignedMember]
		public Int64 TerminalID { get; set; }

		public Request_GetNoWorkPing() { }

		public Request_GetNoWorkPing(Int64 terminal_id)
		{
			TerminalID = terminal_id;
		}

		#region BaseDTO members
		/// <summary>
		/// Same != 0 rule as the other TerminalID requests.
		/// </summary>
		public override bool IsValid { get { return TerminalID != 0; } }
		#endregion
	}

	public class Response_GetNoWorkPing : GetNoWorkPing
	{
		[SignedMember]
		public bool Answer { get; set; }

		public Response_GetNoWorkPing() { }

		public Response_GetNoWorkPing(bool a)
		{
			Answer = a;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}

	#endregion
}


//---------------------------------------------------------------------------------------
//--- Кошелек ---
namespace DataTransferObjects
{
	/// <summary>
	/// Wraps one payment exchange, and the calls go in a fixed order. Construct the mapper with the
	/// payments, take the request from getDTO, pass the reply to Process, then read Answer.
	/// </summary>
	public class ProcessPaymentMapper : ITypeDTOMapper
	{
		/// <summary>
		/// Remains null until Process succeeds, so reading Answer earlier yields null.
		/// </summary>
		private List<Int64> results = null;
		public List<Int64> Answer
		{
			get { return results; }
		}

		/// <summary>
		/// The request is created once per mapper, so every getDTO call returns this same instance,
		/// including the payments added by the constructor.
		/// </summary>
		private Request_ProcessPayment request = new Request_ProcessPayment();

		public ProcessPaymentMapper(IEnumerable<SafePayment> collection)
		{
			// Every item from the collection is appended to the request's Payments, in enumeration
			// order.
			request.Payments.AddRange(collection);
		}

		#region ITypeDTOMapper Members

		public virtual BaseDTO getDTO()
		{
			return request;
		}

		public void Process(BaseDTO dto)
		{
			// The as cast yields null both for a null dto and for any other DTO type. Either case
			// throws ArgumentException and leaves the previous results untouched.
			Response_ProcessPayment answer = dto as Response_ProcessPayment;
			if (answer == null)
				throw new ArgumentException("Неверный аргумент");

			results = answer.Answer;
		}

		#endregion
	}
}
