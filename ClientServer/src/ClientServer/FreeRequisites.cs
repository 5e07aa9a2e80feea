/*
 * Collects sender, recipient and reason details for a payment and turns them into key=value text.
 * FreeRequisites only holds the values; FreeRequisitesTextBuilder.IsValid checks them and GetText
 * renders them. GetText does no checks of its own, so data that fails IsValid is rendered as it
 * is. The output has a NUMBER line, an ACCOUNT line, one PURPOSE line whose parts are joined by
 * "||", and optional UIN and CONTACT lines.
 */
using System;
using System.Text;
using System.IO.Ports;

namespace ClientServer
{
    public class FreeRequisites
    {
        private string firstname;
        private string secondname;
        private string surname;

        private string senderInn;
        private string senderAddress;
        private string recvTitle;
        private string recvInn;
        private string recvKpp;
        private string recvAcc;
        private string recvBik;
        /// <summary>
        /// Held as a whole number; only 0, 10 and 20 pass IsValid.
        /// </summary>
        private int nds;
        private string baseReason;
        private string detailReason;
        private string uin;
        private string contact;

        public string FirstNameSender
        {
            get { return firstname; }
            set { firstname = value; }
        }

        public string SecondNameSender
        {
            get { return secondname; }
            set { secondname = value; }
        }

        public string SurNameSender
        {
            get { return surname; }
            set { surname = value; }
        }

        public string InnSender
        {
            get { return senderInn; }
            set { senderInn = value; }
        }

        public string SenderAddress
        {
            get { return senderAddress; }
            set { senderAddress = value; }
        }

        public string RecvTitle
        {
            get { return recvTitle; }
            set { recvTitle = value; }
        }

        public string RecvInn
        {
            get { return recvInn; }
            set { recvInn = value; }
        }

        public string RecvKpp
        {
            get { return recvKpp; }
            set { recvKpp = value; }
        }

        public string RecvAcc
        {
            get { return recvAcc; }
            set { recvAcc = value; }
        }

        public string RecvBik
        {
            get { return recvBik; }
            set { recvBik = value; }
        }

        public int NDS
        {
            get { return nds; }
            set { nds = value; }
        }

        public string BaseReason
        {
            get { return baseReason; }
            set { baseReason = value; }
        }

        public string DetailReason
        {
            get { return detailReason; }
            set { detailReason = value; }
        }

        public string UIN
        {
            get { return uin; }
            set { uin = value; }
        }

        public string CONTACT
        {
            get { return contact; }
            set { contact = value; }
        }
    }

    public class FreeRequisitesTextBuilder
    {
        /// <summary>
        /// Checks the rules in a fixed order and reports only the first failure through err, which
        /// stays empty on success. UIN and CONTACT are optional and never checked. A null data
        /// argument throws NullReferenceException on the first property read.
        /// </summary>
        public bool IsValid(FreeRequisites data, out string err)
        {
            err = String.Empty;

            if (data.NDS != 0 && data.NDS != 20 && data.NDS != 10)
            {
                err = "nds not valid";
                return false;
            }

			// The sender needs an INN or an address, not necessarily both. GetText adds the
			// address only when the INN is empty.
			if (String.IsNullOrEmpty(data.InnSender) && String.IsNullOrEmpty(data.SenderAddress))
			{
				err = "sender inn&address not valid";
				return false;
			}

			if (String.IsNullOrEmpty(data.SurNameSender) ||
				String.IsNullOrEmpty(data.FirstNameSender) ||
				String.IsNullOrEmpty(data.SecondNameSender))
			{
				err = "sender fio not valid";
				return false;
			}
			
			if (String.IsNullOrEmpty(data.RecvTitle) ||
				String.IsNullOrEmpty(data.RecvInn) ||
				String.IsNullOrEmpty(data.RecvKpp) ||
				String.IsNullOrEmpty(data.RecvAcc) ||
				String.IsNullOrEmpty(data.RecvBik))
			{
				err = "recv info not valid";
				return false;
			}

			if (String.IsNullOrEmpty(data.BaseReason) ||
				String.IsNullOrEmpty(data.DetailReason))
			{
				err = "reason not valid";
				return false;
			}

			return true; 
        }

        /// <summary>
        /// Writes the fields in a fixed order, and null fields come out as empty text. For example,
        /// surname "A", first name "B" and second name "C" give the line "ACCOUNT=A B C".
        /// </summary>
        public string GetText(FreeRequisites data)
        {
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(String.Format("NUMBER={0}", data.InnSender));
			builder.AppendLine("ACCOUNT=" +
										(
											data.SurNameSender + " " +
											data.FirstNameSender + " " +
											data.SecondNameSender
										).Trim()
									 );

			// PURPOSE and all its "||" parts are written with Append, so they share one line. The
			// recipient type is always "corporate".
			builder.Append("PURPOSE=BENTYPE-corporate");
			builder.AppendFormat("||BEN-{0}", data.RecvTitle);
			builder.AppendFormat("||BENINN-{0}", data.RecvInn);
			builder.AppendFormat("||BENKPP-{0}", data.RecvKpp);
			builder.AppendFormat("||BENACC-{0}", data.RecvAcc);
			builder.AppendFormat("||BENBANKBIK-{0}", data.RecvBik);
			builder.AppendFormat("||REASON-{0}", data.BaseReason + " " + data.DetailReason);
			// NDS 20 maps to FAT20, 10 maps to FAT10, and every other value, including 0, maps to
			// no_FAT.
			builder.AppendFormat("||REASON_FAT-{0}", 
															data.NDS == 20 ? "FAT20" : 
															data.NDS == 10 ? "FAT10" : "no_FAT");
			// Matches the IsValid rule: when there is no INN, the payer's address takes its place
			// inside PURPOSE.
			if (String.IsNullOrEmpty(data.InnSender))
			{
				builder.AppendFormat("||PAYER_ADDRESS-{0}", data.SenderAddress);
			}
			builder.Append("||PRIORITY-05");
			if (!String.IsNullOrEmpty(data.UIN))
			{
				// The leading line break ends the PURPOSE line, which Append left open.
				builder.AppendLine(Environment.NewLine + "UIN=" + data.UIN);
			}
			if (!String.IsNullOrEmpty(data.CONTACT))
			{
				builder.AppendLine(Environment.NewLine + "CONTACT=" + data.CONTACT);
			}
			return builder.ToString();
        }
    }
}
