/*
 * Drives a cash register over a serial line. It sends framed commands built by CommandGenerator
 * and parses replies with ResponseParser. Each operation opens its own SerialPort through
 * GetOpenPort, writes one or more commands in a fixed order and reads each reply with
 * ReadResponse. A reply's first data byte is zero on success; otherwise byte 1 is an error code.
 * Initialize must run first: it fills NotFiscally, FN, RNM, INN, AgentMask and DefaultTaxType,
 * which the status checks and Check depend on. Failures surface as ErrorCode values from the
 * private helpers or as CashregisterException from the public methods, with I/O errors mapped to
 * NoAnswer.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Cashregisters;
using Common.PortSettings;
using Cashregisters.TerminalFA.Types;
using Helpers;

namespace Cashregisters.TerminalFA
{
    public class KitOnlineFDevice : ICashregister
    {
        /// <summary>
        /// Cashier name put in the cashier TLV when a session is opened or closed, and in the
        /// payment data of each check; it is set only in the constructor.
        /// </summary>
        private string _cashier;

        private PortSettings Settings { get; set; }
        private string PortName { get; set; }
        /// <summary>
        /// Set to true by Initialize when the storage state or the registration data rule out
        /// fiscal work. No code here resets it, so every later state check on this instance returns
        /// NotFiscally.
        /// </summary>
        private bool NotFiscally { get; set; }
        /// <summary>
        /// Stays Unknown until Initialize reads the registration data. GetCashregisterStatus and
        /// Validate report InitError while it is Unknown, and Check uses it when taxMask is zero.
        /// </summary>
        public TaxType DefaultTaxType { get; private set; }
        /// <summary>
        /// Agent flags byte taken from byte 35 of the registration reply in Initialize; Check falls
        /// back to it when its agentMask argument is zero.
        /// </summary>
        private byte AgentMask { get; set; }
        public byte AgentMaskByte { get { return AgentMask; } }
        /// <summary>
        /// Data part of the most recent valid reply. ReadResponse clears it before each read, so it
        /// is null after a failed or invalid read.
        /// </summary>
        public byte[] LastResponse { get; private set; }
        public string RNM { get; private set; }
        public string INN { get; private set; }
        public string FN { get; private set; }
        /// <summary>
        /// Only ever set to true, by Initialize when bit 0x08 of byte 5 of the storage state reply
        /// is set; later calls do not clear it.
        /// </summary>
        public bool No5DaysOFD { get; private set; }
        /// <summary>
        /// Written only when GetCashregisterStatus sees a printer state other than On, so it keeps
        /// the last failing value after the printer recovers.
        /// </summary>
        public byte LastPrinterStatus { get; private set; }

        /// <summary>
        /// Code page 866 is used for text sent to the device and for strings decoded from replies,
        /// except FN, RNM and INN, which are decoded as ASCII.
        /// </summary>
        static readonly Encoding CurrentEncoding = Encoding.GetEncoding(866);
        /// <summary>
        /// Seconds. Used as the SerialPort read timeout after conversion to milliseconds, and as
        /// the limit on how long ReadResponse waits for the rest of a frame.
        /// </summary>
        const int READ_TIMEOUT = 10;

        /// <summary>
        /// Only stores values; nothing is sent until Initialize or another operation opens the
        /// port. A null or empty cashier name is replaced by a fixed default name.
        /// </summary>
        public KitOnlineFDevice(string portName, string cashier_fio)
        {
            DefaultTaxType = TaxType.Unknown;
            Settings = null;
            PortName = portName;
            // The identifiers stay empty strings until Initialize reads them from the device.
            RNM = INN = FN = String.Empty;
            if (!String.IsNullOrEmpty(cashier_fio))
                _cashier = cashier_fio;
            else
                _cashier = "Сис. Администратор";
        }

        /// <summary>
        /// Prints a check as one sequence on a single open port: BeginCheck, one CheckPosition per
        /// subject, AgentData, PaymentData and finally Check with the text. Each step runs only if
        /// the previous reply's first byte is zero; otherwise byte 1 becomes a
        /// CashregisterException, and a null reply becomes NoAnswer. A zero agentMask or taxMask
        /// selects the AgentMask or DefaultTaxType cached by Initialize.
        /// </summary>
        public void Check(List<CalculationSubject> subjects, string text, byte agentMask = 0, byte taxMask = 0)
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.BeginCheck);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command != null)
                    {
                        if (command[0] == 0)
                        {
                            //Формирование ФПД
                            foreach (var subject in subjects)
                            {
                                // Each subject becomes its own TLV with name, sum, agent-award
                                // flag and VAT rate. An empty list sends no positions and gives a
                                // total of zero.
                                TLV tlv = TLVBuilder.BuildSubject_WithNds(subject.SubjectName, subject.Sum, subject.IsAgentAward, subject.NdsRate);
                                data = CommandGenerator.GetCommand(KitCommand.CheckPosition, tlv.ToArray());
                                port.Write(data, 0, data.Length);
                                command = ReadResponse(port);
                                // A null reply at any step is reported as a NoAnswer state.
                                if (command == null)
                                    throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                                // ConvertState and GetTypeDescription turn the device error byte
                                // into the exception's state and text; the remaining commands are
                                // not sent.
                                if (command[0] != 0)
                                    throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                            }
                            //Передача данных агента
                            string number = subjects.FirstOrDefault(x => !String.IsNullOrEmpty(x.ProviderPhone)) != null ? subjects.FirstOrDefault(x => !String.IsNullOrEmpty(x.ProviderPhone)).ProviderPhone : "7-800-0000-000";
                            // The phone comes from the first subject with a non-empty
                            // ProviderPhone, else the fixed number "7-800-0000-000" is sent. A
                            // zero agentMask argument selects the stored AgentMask.
                            TLV agentTLV = TLVBuilder.BuildAgentData(number, agentMask == 0 ? AgentMask : agentMask);
                            data = CommandGenerator.GetCommand(KitCommand.AgentData, agentTLV.ToArray());
                            port.Write(data, 0, data.Length);
                            command = ReadResponse(port);
                            if (command == null)
                                throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                            if (command[0] == 0)
                            {
                                //Формирование признака расчета
                                TLV paymentTLV = TLVBuilder.BuildPaymentData_WithCashier(taxMask == 0 ? DefaultTaxType : (TaxType)taxMask, subjects.Sum(x => x.Sum), _cashier);
                                // The payment data holds the tax type (taxMask cast to TaxType, or
                                // DefaultTaxType when zero), the total of all subject sums and the
                                // cashier name.
                                data = CommandGenerator.GetCommand(KitCommand.PaymentData, paymentTLV.ToArray());
                                port.Write(data, 0, data.Length);
                                command = ReadResponse(port);
                                if (command == null)
                                    throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                                if (command[0] == 0)
                                {
                                    //Формирование текстов
                                    List<byte> payload = new List<byte>();
                                    // The final Check payload is a leading byte 1, then the total
                                    // converted by ConvertToPrice5, then the text in code page
                                    // 866. For example, sums of 100 and 50 give one converted
                                    // total of 150, whose Size bytes are copied in order before
                                    // the text.
                                    payload.Add(1);
                                    ByteValue sum = ByteValue.ConvertToPrice5(subjects.Sum(x => x.Sum));
                                    for (int i = 0; i < sum.Size; i++)
                                    {
                                        payload.Add(sum.ToArray()[i]);
                                    }
                                    payload.AddRange(CurrentEncoding.GetBytes(text));
                                    data = CommandGenerator.GetCommand(KitCommand.Check, payload.ToArray());
                                    port.Write(data, 0, data.Length);
                                    command = ReadResponse(port);
                                    if (command == null)
                                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                                    if (command[0] != 0)
                                        throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                                }
                                else
                                    throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                            }
                            else
                                throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                        }
                        else
                            throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                }
            }
            catch (System.IO.IOException)
            {
                // An IOException from opening, writing or reading the port is reported as
                // NoAnswer. CashregisterExceptions thrown above pass through the bare catch
                // unchanged.
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the storage state and the registration parameters and caches the values the other
        /// methods rely on. Returns NotFiscally, InitError, Regular, NoAnswer or a state converted
        /// from the device error code. Only an IOException escapes, as a NoAnswer
        /// CashregisterException.
        /// </summary>
        public CashregisterStateEnum Initialize()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte fsStatus = 0;

                    //Проверка дополнительного состояния ФН
                    byte[] data = CommandGenerator.GetCommand(KitCommand.GetFiscalStorageState);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command != null)
                    {
                        if (command[0] == 0)
                        {
                            // Byte 1 of the storage state reply is kept for the suitability check
                            // below.
                            fsStatus = command[1];

                            // Bytes 11 to 26 of the reply are read as 16 ASCII characters without
                            // trimming.
                            FN = System.Text.Encoding.ASCII.GetString(command, 11, 16);

                            //Проверка факта работа ФН с ОФД 5 суток
                            if ((command[5] & 0x08) > 0)
                                No5DaysOFD = true;
                        }
                        else
                            return ((ErrorCode)command[1]).ConvertState();
                    }
                    else
                        return CashregisterStateEnum.NoAnswer;

                    //Проверка непригодности ФН
                    if ((fsStatus == 1) || ((fsStatus & 0x04) > 0))
                    {
                        // A status of exactly 1, or any status with bit 0x04 set, marks the
                        // instance NotFiscally. For example, status 5 (binary 101) has bit 0x04
                        // and stops here, while status 3 goes on to the registration request.
                        NotFiscally = true;
                        return CashregisterStateEnum.NotFiscally;
                    }

                    //Проверка регистрационных данных
                    data = CommandGenerator.GetCommand(KitCommand.RegistrationParameters);
                    // Second request on the same port; it is reached only when the storage status
                    // passed the check above.
                    port.Write(data, 0, data.Length);
                    command = ReadResponse(port);
                    if (command != null)
                    {
                        if (command[0] == 0)
                        {
                            // Byte 34 of the registration reply holds the tax variants. Zero means
                            // none, and that also marks the instance NotFiscally.
                            byte taxVariants = command[34];
                            if (taxVariants == 0)
                            {
                                NotFiscally = true;
                                return CashregisterStateEnum.NotFiscally;
                            }

                            //Получение регномера
                            RNM = System.Text.Encoding.ASCII.GetString(command, 1, 20).Trim();

                            //Получение ИНН
                            INN = System.Text.Encoding.ASCII.GetString(command, 21, 12).Trim();

                            //Проверка признака агента
                            AgentMask = command[35];

                            // RNM comes from bytes 1 to 20 and INN from bytes 21 to 32, both ASCII
                            // and trimmed. TerminalFAHelper picks one tax type from the variants.
                            // An Unknown result is returned as InitError, and
                            // GetCashregisterStatus and Validate then keep reporting InitError.
                            DefaultTaxType = TerminalFAHelper.GetDefaultTax(taxVariants);
                            return DefaultTaxType == TaxType.Unknown ? CashregisterStateEnum.InitError : CashregisterStateEnum.Regular;
                        }
                        else
                            return ((ErrorCode)command[1]).ConvertState();
                    }
                    else
                        return CashregisterStateEnum.NoAnswer;
                }
            }
            catch (System.IO.IOException)
            {
                // As in Check, only an IOException is remapped; other exceptions are rethrown as
                // they are.
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Answers from cached state first, without touching the port: NotFiscally, then InitError
        /// while Initialize has not set a tax type. Otherwise GetState queries the device and any
        /// non-OK result is thrown. A printer state other than On is stored in LastPrinterStatus
        /// and reported as PrinterError.
        /// </summary>
        public CashregisterStateEnum GetCashregisterStatus()
        {
            if (NotFiscally)
                return CashregisterStateEnum.NotFiscally;

            if (this.DefaultTaxType == TaxType.Unknown)
                return CashregisterStateEnum.InitError;

            var status = GetState();
            
            // GetState returns only OK results and throws otherwise, so this check is a second
            // guard.
            if(status.Result != ErrorCode.OK)
                throw new CashregisterException(status.Result.ConvertState(), status.Result.GetTypeDescription());

            if (status.PrinterStatus != TerminalFAPrinterStatus.On)
            {
                LastPrinterStatus = (byte)status.PrinterStatus;
                return CashregisterStateEnum.PrinterError;
            }

            return CashregisterStateEnum.Regular;
        }

        /// <summary>
        /// Leaves the device ready for a check. With an open session it cancels any document in
        /// progress, then probes with BeginCheck and cancels that check again, so Regular means a
        /// check could be started. With a closed session it cancels any leftover document and opens
        /// a new session.
        /// </summary>
        public CashregisterStateEnum Validate()
        {
            if (NotFiscally)
                return CashregisterStateEnum.NotFiscally;

            if (this.DefaultTaxType == TaxType.Unknown)
                return CashregisterStateEnum.InitError;

            try
            {
                // Uses the same storage state command as Initialize, but reads its fields by
                // position: byte 2 is the current document and byte 4 the session flag.
                FiscalStorageStatus status = GetFiscalStorageStatus();
                if (status.Result != ErrorCode.OK)
                    throw new CashregisterException(status.Result.ConvertState(), status.Result.GetTypeDescription());

                ErrorCode result;

                if (status.SessionIsOpen)
                {
                    //Если происходит печать операции
                    if (status.CurrentDocument != 0)
                    {
                        //Аннулируем, так как открывать новую смену нельзя.
                        result = CancelDocument();
                        if (result != ErrorCode.OK)
                            throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
                    }

                    //И пробуем начать операцию если можно, то аннулируем ее и все будет ок. 
                    byte[] command;
                    // The using block closes the port before CancelDocument runs, and
                    // CancelDocument opens the same PortName again itself.
                    using (var port = GetOpenPort())
                    {
                        byte[] data = CommandGenerator.GetCommand(KitCommand.BeginCheck);
                        port.Write(data, 0, data.Length);
                        command = ReadResponse(port);
                    }
                    // A null reply here, for example after a timeout, returns NoAnswer.
                    if (command == null)
                        return CashregisterStateEnum.NoAnswer;
                    // A zero result means the check was accepted, so it is cancelled at once and
                    // no open document is left behind.
                    if (command[0] == 0)
                    {
                        result = CancelDocument();
                        if (result == ErrorCode.OK)
                            return CashregisterStateEnum.Regular;
                        else
                            throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
                    }
                    else
                    {
                        // Byte 1 of a failed probe reply carries the device error code.
                        ErrorCode error = (ErrorCode)command[1];
                        throw new CashregisterException(error.ConvertState(), error.GetTypeDescription());
                    }
                }
                else
                {
                    // In a closed session a leftover document is cancelled first. OpenSession then
                    // runs the three-step opening sequence.
                    if (status.CurrentDocument != 0)
                    {
                        result = CancelDocument();
                        if (result != ErrorCode.OK)
                            throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
                    }

                    result = OpenSession();
                    if (result == ErrorCode.OK)
                        return CashregisterStateEnum.Regular;
                    else
                        throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
                }
            }
            catch (System.IO.IOException)
            {
                // Only an IOException from opening the port here is returned as NoAnswer;
                // CashregisterExceptions from the steps above propagate to the caller.
                return CashregisterStateEnum.NoAnswer;
            }
        }

        /// <summary>
        /// Opens a session on demand and skips the device when the instance is NotFiscally.
        /// OpenSession turns its own exceptions into UnknownError, so failures normally arrive as a
        /// CashregisterException built from that code.
        /// </summary>
        public CashregisterStateEnum OpenSessionManual()
        {
            if (NotFiscally)
                return CashregisterStateEnum.NotFiscally;

            try
            {
                ErrorCode result = OpenSession();
                if (result == ErrorCode.OK)
                    return CashregisterStateEnum.Regular;
                else
                    throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
            }
            catch (System.IO.IOException)
            {
                return CashregisterStateEnum.NoAnswer;
            }
        }

        /// <summary>
        /// Same pattern as OpenSessionManual, but runs the close sequence with the cashier data.
        /// </summary>
        public CashregisterStateEnum CloseSessionManual()
        {
            if (NotFiscally)
                return CashregisterStateEnum.NotFiscally;

            try
            {
                ErrorCode result = CloseSession();
                if (result == ErrorCode.OK)
                    return CashregisterStateEnum.Regular;
                else
                    throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
            }
            catch (System.IO.IOException)
            {
                return CashregisterStateEnum.NoAnswer;
            }
        }

        /// <summary>
        /// Same pattern, printing the money counters report through MoneyCounters.
        /// </summary>
        public CashregisterStateEnum PrintMoneyCounters()
        {
            if (NotFiscally)
                return CashregisterStateEnum.NotFiscally;

            try
            {
                ErrorCode result = MoneyCounters();
                if (result == ErrorCode.OK)
                    return CashregisterStateEnum.Regular;
                else
                    throw new CashregisterException(result.ConvertState(), result.GetTypeDescription());
            }
            catch (System.IO.IOException)
            {
                return CashregisterStateEnum.NoAnswer;
            }
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Sends a single PrintMoneyCounters command. Any exception from opening the port, writing
        /// or reading the reply is swallowed and returned as UnknownError, so callers see an
        /// ErrorCode rather than an exception.
        /// </summary>
        private ErrorCode MoneyCounters()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.PrintMoneyCounters);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command[0] == 0)
                        return ErrorCode.OK;
                    else
                        return (ErrorCode)command[1];
                }
            }
            catch
            {
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Opens a session in three steps on one port: BeginOpenSession, then the cashier TLV built
        /// from _cashier, then OpenSession. The first non-zero reply stops the sequence, its byte 1
        /// is returned as the ErrorCode, and the later commands are not sent.
        /// </summary>
        private ErrorCode OpenSession()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.BeginOpenSession);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command[0] == 0)
                    {
                        TLV tlv = TLVBuilder.BuildCashierData(_cashier);
                        data = CommandGenerator.GetCommand(KitCommand.TransferCashierData, tlv.ToArray());
                        port.Write(data, 0, data.Length);
                        command = ReadResponse(port);
                        if (command[0] == 0)
                        {
                            data = CommandGenerator.GetCommand(KitCommand.OpenSession);
                            port.Write(data, 0, data.Length);
                            command = ReadResponse(port);
                            if (command[0] == 0)
                                return ErrorCode.OK;
                            else
                                return (ErrorCode)command[1];
                        }
                        else
                            return (ErrorCode)command[1];
                    }
                    else
                        return (ErrorCode)command[1];
                }
            }
            catch
            {
                // A null reply makes the indexing above throw and also lands here, so it is
                // returned as UnknownError rather than NoAnswer.
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Same structure as OpenSession, with BeginCloseSession and CloseSession around the same
        /// cashier TLV step.
        /// </summary>
        private ErrorCode CloseSession()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.BeginCloseSession);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command[0] == 0)
                    {
                        TLV tlv = TLVBuilder.BuildCashierData(_cashier);
                        data = CommandGenerator.GetCommand(KitCommand.TransferCashierData, tlv.ToArray());
                        port.Write(data, 0, data.Length);
                        command = ReadResponse(port);
                        if (command[0] == 0)
                        {
                            data = CommandGenerator.GetCommand(KitCommand.CloseSession);
                            port.Write(data, 0, data.Length);
                            command = ReadResponse(port);
                            if (command[0] == 0)
                                return ErrorCode.OK;
                            else
                                return (ErrorCode)command[1];
                        }
                        else
                            return (ErrorCode)command[1];
                    }
                    else
                        return (ErrorCode)command[1];
                }
            }
            catch
            {
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Cancels the document open on the device with one command, using the same reply and
        /// exception handling as MoneyCounters.
        /// </summary>
        private ErrorCode CancelDocument()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.CancelDocument);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command[0] == 0)
                        return ErrorCode.OK;
                    else
                        return (ErrorCode)command[1];
                }
            }
            catch
            {
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Reads the GetStatus reply into a TerminalFAStatus. It returns only OK results and throws
        /// CashregisterException for device errors, a null reply and an IOException.
        /// </summary>
        private TerminalFAStatus GetState()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.GetStatus);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command != null)
                    {
                        if (command[0] == 0)
                        {
                            // Bytes 1 to 12 are the factory number in code page 866. Bytes 13 to
                            // 17 are year (added to 2000), month, day, hour and minute, and
                            // seconds are set to zero; out-of-range values make the DateTime
                            // constructor throw, and the bare catch rethrows that. A non-zero byte
                            // 18 flags fatal errors, and byte 19 is the printer state.
                            return new TerminalFAStatus
                            {
                                Result = ErrorCode.OK,
                                FactoryNumber = CurrentEncoding.GetString(command, 1, 12),
                                CurrentDateTime = new DateTime(command[13] + 2000, command[14], command[15], command[16], command[17], 0),
                                FatalErrors = command[18] != 0,
                                PrinterStatus = (TerminalFAPrinterStatus)command[19]
                            };
                        }
                        else
                            throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                }
            }
            catch (System.IO.IOException)
            {
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Parses the storage state reply: byte 1 is the life phase, byte 2 the current document,
        /// byte 3 the document data, byte 4 the session flag and byte 5 the flags. Errors are
        /// mapped as in GetState.
        /// </summary>
        private FiscalStorageStatus GetFiscalStorageStatus()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.GetFiscalStorageState);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command != null)
                    {
                        if (command[0] == 0)
                        {
                            return new FiscalStorageStatus
                            {
                                Result = ErrorCode.OK,
                                LifePhase = (FiscalStorageLifePhase)command[1],
                                CurrentDocument = command[2],
                                DocumentData = command[3],
                                SessionIsOpen = command[4] != 0,
                                Flags = command[5]
                            };
                        }
                        else
                            throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                }
            }
            catch (System.IO.IOException)
            {
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Prints one line. The payload is two zero bytes followed by the text in code page 866.
        /// The reply is read but not checked, and no exception mapping is applied, so an
        /// IOException reaches the caller directly.
        /// </summary>
        public void PrintLine(string text)
        {
            List<byte> payload = new List<byte>();
            payload.Add(0x00);
            payload.Add(0x00);
            payload.AddRange(CurrentEncoding.GetBytes(text));
            byte[] data = CommandGenerator.GetCommand(KitCommand.Print, payload.ToArray());
            using (var port = GetOpenPort())
            {
                port.Write(data, 0, data.Length);
                ReadResponse(port);
            }
        }

        /// <summary>
        /// Sends the Cut command; as in PrintLine, the reply is read and discarded.
        /// </summary>
        public void Cut()
        {
            byte[] data = CommandGenerator.GetCommand(KitCommand.Cut);
            using (var port = GetOpenPort())
            {
                port.Write(data, 0, data.Length);
                ReadResponse(port);
            }
        }

        /// <summary>
        /// Each call creates and opens a new SerialPort with fixed settings, and the caller owns it
        /// and closes it with using. Properties not set here keep the SerialPort defaults, and
        /// Settings is not applied.
        /// </summary>
        private SerialPort GetOpenPort()
        {
            SerialPort port = new SerialPort(PortName);
            port.BaudRate = 115200;
            port.StopBits = StopBits.One;
            port.Parity = Parity.None;
            // 10 s per Read call and 1 s per Write call.
            port.ReadTimeout = READ_TIMEOUT * 1000;
            port.WriteTimeout = 1 * 1000;
            port.Open();
            return port;
        }

        /// <summary>
        /// Reads one reply frame: four header bytes, whose bytes 2 and 3 give a big-endian length,
        /// then that length plus two more bytes. A frame that ResponseParser accepts has its data
        /// stored in LastResponse and returned. Any exception or invalid frame gives null.
        /// </summary>
        private byte[] ReadResponse(SerialPort port)
        {
            try
            {
                LastResponse = null;
                // The 1030-byte buffer fits a length of up to 1024 plus the 6 framing bytes. A
                // larger length makes the Read below throw, and the catch turns that into null.
                byte[] input = new byte[1030];
                // Header bytes are read one at a time, and each read can wait up to the port's
                // read timeout.
                for (int i = 0; i < 4; i++)
                {
                    port.Read(input, i, 1);
                }
                // Example: header bytes 2 and 3 of 0x00 and 0x05 give size 5, so 7 more bytes are
                // read and the frame is cut to 11 bytes.
                int size = input[2] << 8;
                size += input[3];
                var start = DateTime.Now;
                // Polls in 50 ms steps until the rest of the frame is buffered. After READ_TIMEOUT
                // seconds it stops polling and reads anyway, and that Read can block for up to the
                // port timeout.
                while (port.BytesToRead < size + 2)
                {
                    Thread.Sleep(50);
                    if (DateTime.Now.Subtract(start) > TimeSpan.FromSeconds(READ_TIMEOUT))
                        break;
                }
                port.Read(input, 4, size + 2);
                // Drops the unused tail of the buffer, so ResponseParser sees exactly the header,
                // the size bytes and the two trailing bytes.
                input = input.Take(size + 6).ToArray();
                if (ResponseParser.IsValid(input))
                {
                    LastResponse = ResponseParser.GetData(input);
                    return LastResponse;
                }
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// Reads the current session parameters. Session and check numbers are 16-bit
        /// little-endian: bytes 0x2C and 0x01 give 44 + 256 = 300. Errors are mapped as in
        /// GetState.
        /// </summary>
        public SessionParameters GetSessionParameters()
        {
            try
            {
                using (var port = GetOpenPort())
                {
                    byte[] data = CommandGenerator.GetCommand(KitCommand.GetCurrentSessionParameters);
                    port.Write(data, 0, data.Length);
                    byte[] command = ReadResponse(port);
                    if (command != null)
                    {
                        if (command[0] == 0)
                        {
                            return new SessionParameters
                            {
                                Result = ErrorCode.OK,
                                SessionIsOpen = command[1] != 0,
                                SessionNumber = command[2] + (command[3] << 8),
                                CheckNumber = command[4] + (command[5] << 8)
                            };
                        }
                        else
                            throw new CashregisterException(((ErrorCode)command[1]).ConvertState(), ((ErrorCode)command[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
                }
            }
            catch (System.IO.IOException)
            {
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, String.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Checks whether the device on a given port answers the firmware version request. It opens
        /// the port if needed and leaves it open, waits 200 ms, then parses whatever bytes arrived
        /// as one reply. A two-byte reply of exactly 1 and 0x26 counts as a match with version
        /// "X.X.X". Any other reply counts only if its first byte is zero, and its remaining bytes
        /// become the version in code page 866. No data or any exception gives false.
        /// </summary>
        public static bool ItsYou(SerialPort port, out string softVersion)
        {
            softVersion = String.Empty;
            try
            {
                byte[] data = CommandGenerator.GetCommand(KitCommand.GetFirmwareVersion);
                if (!port.IsOpen)
                    port.Open();
                port.Write(data, 0, data.Length);
                System.Threading.Thread.Sleep(200);
                if (port.BytesToRead > 0)
                {
                    data = new byte[port.BytesToRead];
                    port.Read(data, 0, data.Length);
                    if (ResponseParser.IsValid(data))
                    {
                        data = ResponseParser.GetData(data);
                        if (data.Length == 2)
                        {
                            if (data[0] == 1 && data[1] == 0x26)
                            {
                                softVersion = "X.X.X";
                                return true;
                            }
                        }
                        else
                        {
                            if (data[0] == 0)
                            {
                                softVersion = CurrentEncoding.GetString(data.Skip(1).ToArray());
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Copies every field of a PortSettings onto the port when both are non-null. An exception
        /// from any setter is swallowed, leaving the settings before it applied and the rest
        /// unchanged.
        /// </summary>
        private static void SetPortSettings(SerialPort port, PortSettings settings)
        {
            try
            {
                if (settings != null && port != null)
                {
                    port.BaudRate = settings.BaudRate;
                    port.DataBits = settings.DataBits;
                    port.DtrEnable = settings.DtrEnable;
                    port.RtsEnable = settings.RtsEnable;
                    port.Parity = settings.Parity;
                    port.ParityReplace = settings.ParityReplace;
                    port.StopBits = settings.StopBits;
                    port.Encoding = settings.Encoding;
                }
            }
            catch
            { }
        }
    }
}
