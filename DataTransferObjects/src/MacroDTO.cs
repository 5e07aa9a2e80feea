/*
 * Declares message objects for two exchanges. One is a trader-authorization response that adds a
 * signed Int64 result to the AuthorizeTrader type it extends. The other is a ping pair whose
 * request and response share one abstract base. Every IsValid here returns true, so no instance in
 * this file is rejected.
 */
using System;
using System.ServiceModel;
using ClientServer;
using ClientServer.RenneBex;
using ClientServer.KzFiscalization.DTO;

namespace DataTransferObjects
{
	public class Response_AuthorizeTrader : AuthorizeTrader
	{
		[SignedMember]
		public Int64 Result { get; set; }

		public Response_AuthorizeTrader() { }

		public Response_AuthorizeTrader(Int64 result)
		{
			Result = result;
		}

		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}
}

//--- TraderPing DTO ---------------------------------------------------------------------
namespace DataTransferObjects
{
	/// <summary>
	/// Both ping classes inherit RequestType "64.0" and an empty ExtensionData from here, so a
	/// request and its reply always report the same type code. The request adds no fields at all.
	/// </summary>
	public abstract class TraderPing
		: BaseDTO
	{
		public override string RequestType
		{
			get { return "64.0"; }
		}

		public override string ExtensionData
		{
			get { return String.Empty; }
		}
	}
}

namespace DataTransferObjects
{
	/// <summary>
	/// Запрос "Ping" от трейдера.
	/// </summary>
	public class Request_TraderPing : TraderPing
	{
		#region BaseDTO members
		public override bool IsValid { get { return true; } }
		#endregion
	}
}

namespace DataTransferObjects
{
	/// <summary>
	/// Ответ на запрос "Ping" трейдера.
	/// </summary>
	public class Response_TraderPing : TraderPing
	{
		/// <summary>
		/// Result is not marked SignedMember, unlike Response_AuthorizeTrader.Result above.
		/// </summary>
		public bool Result { get; set; }

		public Response_TraderPing() { }

		public Response_TraderPing(bool result)
		{
			Result = result;
		}

		#region BaseDTO members
		public override bool IsValid
		{
			get { return true; }
		}
		#endregion
	}
}
