/*
 * Data-contract settings for fetching updates over FTP: an update interval, a remote directory, a
 * server address chosen by country, and a login and password. Both constructors fill the same
 * defaults and differ only in how the address is chosen.
 */
using System.Runtime.Serialization;
namespace ClientServer
{
	[System.Runtime.Serialization.DataContract]
	public class SignatureConfiguration
	{
		public SignatureConfiguration(Country country)
		{
			UPDATE_TIME = 60;     
			FTP_DIRECTORY = "Update";
			// KZ and TM each get their own address. Every other country gets the same address the
			// parameterless constructor uses.
			switch (country)
			{
				case Country.KZ:
					FTP_ADRESS = "203.0.113.10";
					break;
				case Country.TM:
					FTP_ADRESS = "203.0.113.11";
					break;
				default:
					FTP_ADRESS = "203.0.113.12";
					break;					
			}
			FTP_LOGIN = "terminal";
			FTP_PASSWORD = "<FTP_PASSWORD>";
		}

		public SignatureConfiguration()
		{
			UPDATE_TIME = 60;
			FTP_DIRECTORY = "Update";
			FTP_ADRESS = "203.0.113.12";
			FTP_LOGIN = "terminal";
			FTP_PASSWORD = "<FTP_PASSWORD>";
		}

		/// <summary>
		/// Every property is a DataMember. DataContractSerializer does not run constructors, so
		/// members missing from the data stay 0 or null instead of taking these defaults.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public virtual int UPDATE_TIME { get; set; }
		
		[System.Runtime.Serialization.DataMember]
		public virtual string FTP_DIRECTORY { get; set; }

		[System.Runtime.Serialization.DataMember]
		public virtual string FTP_ADRESS { get; set; }

		[System.Runtime.Serialization.DataMember]
		public virtual string FTP_LOGIN { get; set; }

		[System.Runtime.Serialization.DataMember]
		public virtual string FTP_PASSWORD { get; set; }

		/// <summary>
		/// Appends the fields directly after the type name with no separator, for example
		/// "ClientServer.SignatureConfigurationUPDATE_TIME=60;FTP_DIRECTORY=Update;...". Null
		/// strings are printed as "null".
		/// </summary>
		public override string ToString()
		{
			string response = base.ToString();
			try
			{
				response += "UPDATE_TIME="+UPDATE_TIME.ToString()+";";
				response += "FTP_DIRECTORY=" + (FTP_DIRECTORY == null ? "null" : FTP_DIRECTORY) + ";";
				response += "FTP_ADRESS=" + (FTP_ADRESS == null ? "null" : FTP_ADRESS) + ";";
				response += "FTP_LOGIN=" + (FTP_LOGIN == null ? "null" : FTP_LOGIN) + ";";
				response += "FTP_PASSWORD=" + (FTP_PASSWORD == null ? "null" : FTP_PASSWORD);
			}
			catch { }
			return response;
		}
	}
}
