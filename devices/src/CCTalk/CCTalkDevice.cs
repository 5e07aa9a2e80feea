/*
 * Builds a fixed lookup from command bytes to the kind of answer expected, a description text and
 * an answer size, and defines SRequest, which carries one command byte, a timeout and an optional
 * payload. The table is filled once, in CDescription's static constructor, and is read through
 * AnswerData.
 */
using System.Collections.Generic;
using System.IO.Ports;

namespace devices.CCTalk
{
    #region Base types

    /// <summary>
    /// One table entry: the reply kind, its description and its size. Size -1 stays only on entries
    /// whose size was not given.
    /// </summary>
    public struct SAnswerData
    {
        public EDeviceType DT;
        public string description;
        public int size;

        public SAnswerData(EDeviceType aType, string aDescription, int aSize)
        {
            DT = aType;
            description = aDescription;
            size = aSize;
        }
    }

    public static class CDescription
    {
        private static readonly Dictionary<byte, SAnswerData> mDict;

        /// <summary>
        /// Returns the shared dictionary itself, so a caller that adds or removes entries changes
        /// what every other reader sees.
        /// </summary>
        public static Dictionary<byte, SAnswerData> AnswerData
        {
            get { return mDict; }
        }

        static CDescription()
        {
            mDict = new Dictionary<byte, SAnswerData>();

            append(Command.SimplePoll, EDeviceType.ACK, "perform simple poll");
            append(Command.VendorID, EDeviceType.ASCII, "get vendor ID");
            append(Command.DeviceTypeID, EDeviceType.ASCII, "get device type ID");
            append(Command.ModelName, EDeviceType.ASCII, "get model name");
            append(Command.BuildCode, EDeviceType.ASCII, "get build code");
            append(Command.Serial, EDeviceType.Data, "get serial number", 3);
            append(Command.SoftVersion, EDeviceType.ASCII, "get soft version");
            append(Command.ProtocolID, EDeviceType.Data, "get protocol ID", 3);
            append(Command.Reset, EDeviceType.ACK, "perform reset");
            append(Command.Status, EDeviceType.Data, "get generic status", 1);
            append(Command.DBVersion, EDeviceType.Data, "get DB version", 1);
            append(Command.TestCoils, EDeviceType.ACK, "test coils");
            append(Command.SelfCheck, EDeviceType.Data, "perform selfcheck", 1);
            append(Command.PartialEnable, EDeviceType.ACK, "enable nominals");
            append(Command.GetLastStatuses, EDeviceType.Data, "get last statuses", 1);
            append(Command.AllEnable, EDeviceType.ACK, "enable all nominals");
            append(Command.CreationDate, EDeviceType.Date, "get device creation date", 2);
            append(Command.SoftLastDate, EDeviceType.Date, "get last modification date (actually soft)", 2);
            append(Command.GetCoinID, EDeviceType.Data, "get coin nominal data", 6);
            append(Command.BaseYear, EDeviceType.Data, "get a year, which is the base for other dates", 4);
            append(Command.PollInterval, EDeviceType.Data, "get time interval for polling", 2);
        }

        /// <summary>
        /// Size is forced to 1 for ACK and 2 for Date whatever the caller passes, so only Data
        /// entries use aSize and ASCII entries keep -1. Example: append(Command.Reset, ACK, ...)
        /// stores size 1. Dictionary.Add throws on a repeated key, so two commands sharing a byte
        /// value would make the static constructor fail.
        /// </summary>
        private static void append(Command aCommand, EDeviceType edt, string description, int aSize = -1)
        {
            if (edt == EDeviceType.ACK)
                aSize = 1;
            else if (edt == EDeviceType.Date)
                aSize = 2;

            mDict.Add((byte) aCommand, new SAnswerData(edt, description, aSize));
        }
    }

    public class SRequest
    {
        public byte command;
        public int timeout;
        public byte[] data;

        public SRequest(byte aCommand)
        {
            command = aCommand;
            // Both constructors set the timeout to 500 and leave data null, so a request with no
            // payload needs no further setup.
            timeout = 500;
            data = null;
        }

        public SRequest(Command aCommand)
        {
            command = (byte) aCommand;
            timeout = 500;
            data = null;
        }
    }
    #endregion
}
