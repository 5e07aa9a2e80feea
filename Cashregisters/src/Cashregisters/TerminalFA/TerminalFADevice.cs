/*
 * Drives a fiscal terminal over a serial port: every operation opens a fresh SerialPort through
 * GetOpenPort, writes a frame built by CommandGenerator, reads one framed reply through
 * ReadResponse and disposes the port before returning. In each reply data block, byte 0 is zero on
 * success; otherwise byte 1 carries an ErrorCode that is either turned into a
 * CashregisterException or returned. Initialize must run first, because it caches the registration
 * data, tax type and agent mask that Check, GetCashregisterStatus and Validate read. Check sends a
 * fixed sequence: open check, one position per subject, agent data, payment data, then close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using Cashregisters.TerminalFA.Types;
using Common.Cashregisters;
using Helpers;

namespace Cashregisters.TerminalFA
{
    public class TerminalFADevice : ICashregister
    {
        /// <summary>
        /// Used in seconds for both the SerialPort read timeout (times 1000) and the polling limit
        /// in ReadResponse. A single reply can take longer than this in total, since the header
        /// reads, the polling loop and the body read each have their own limit.
        /// </summary>
        private const int READ_TIMEOUT = 10; // время ожидания ответа от терминала в секундах

        private Common.PortSettings.PortSettings Settings { get; set; }

        private string PortName { get; set; }

        /// <summary>
        /// Code page 866 is used for every text field sent to or decoded from the device here,
        /// except FN, RNM and INN, which are read as ASCII.
        /// </summary>
        private static readonly Encoding CurrentEncoding = Encoding.GetEncoding(866);

        /// <summary>
        /// Признак "ФА не фискализирован"
        /// </summary>
        private bool NotFiscally { get; set; }

        /// <summary>
        /// Taken from byte 35 of the registration parameters reply in Initialize and sent with the
        /// agent data in every Check; it stays 0 until Initialize reaches that point.
        /// </summary>
        private byte AgentMask { get; set; }

        /// <summary>
        /// Основная ставка налогообложения
        /// </summary>
        public TaxType DefaultTaxType { get; private set; }

        /// <summary>
        /// Последний ответ
        /// </summary>
        public byte[] LastResponse { get; private set; }

        /// <summary>
        /// Регистрационный номер ККМ
        /// </summary>
        public string RNM { get; private set; }

        public string INN { get; private set; }

        public string FN { get; private set; }

        /// <summary>
        /// Set to true by Initialize when bit 0x08 of flags byte 5 of the fiscal storage reply is
        /// set; nothing in this class sets it back to false.
        /// </summary>
        public bool No5DaysOFD { get; private set; }

        /// <summary>
        /// Raw printer status byte, saved by GetCashregisterStatus only when the printer reports
        /// something other than OK; it keeps the last such value after the printer recovers.
        /// </summary>
        public byte LastPrinterStatus { get; private set; }

        /// <summary>
        /// Only stores the port name; no port is opened until a command is sent. DefaultTaxType
        /// starts as Unknown, so GetCashregisterStatus and Validate report InitError until
        /// Initialize succeeds.
        /// </summary>
        public TerminalFADevice(string portName)
        {
            this.DefaultTaxType = TaxType.Unknown;
            Settings = null;
            PortName = portName;

            RNM = INN = FN = "";
        }

        /// <summary>
        /// Регистрация и закрытие чека
        /// </summary>
        public void Check(List<CalculationSubject> subjects, string text, byte agentMask = 0, byte taxMask = 0)
        {
            try
            {
                // The port stays open for the whole check, so the open, positions, agent data,
                // payment and close commands go through one connection in this order. If a step
                // fails, no cancel command is sent here; Validate cancels a document it finds in
                // progress.
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.BeginCheck);
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response == null)
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                    // A nonzero status byte means byte 1 holds the device ErrorCode. The same null
                    // and status checks follow every command in this method.
                    if (response[0] != 0)
                        throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());

                    foreach (var subject in subjects)
                    {
                        // Each subject becomes its own TLV block and command. An empty list sends
                        // no positions, but the agent, payment and close commands are still sent
                        // with a total of 0.
                        var data = TLVBuilder.BuildSubject(subject.SubjectName, subject.Sum, false);
                        command = CommandGenerator.GetCommand(KitCommand.CheckPosition, data.ToArray());
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                        if (response == null)
                            throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                        if (response[0] != 0)
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }

                    {
                        // Uses the ProviderPhone of the first subject that has one; when none
                        // does, the fixed string literal is sent instead.
                        var fn_phone = subjects.FirstOrDefault(x => !string.IsNullOrEmpty(x.ProviderPhone)) != null
                            ? subjects.FirstOrDefault(x => !string.IsNullOrEmpty(x.ProviderPhone)).ProviderPhone
                            : "7-800-000-0000";

                        // The agent mask cached by Initialize is what is sent here.
                        var data = TLVBuilder.BuildAgentData(fn_phone, AgentMask);
                        command = CommandGenerator.GetCommand(KitCommand.AgentData, data.ToArray());
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                        if (response == null)
                            throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                        if (response[0] != 0)
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }

                    {
                        // Payment uses the default tax type from Initialize and the sum of all
                        // subject sums, the same total that is sent again in the close command
                        // below.
                        var data = TLVBuilder.BuildPaymentData(this.DefaultTaxType, subjects.Sum(x => x.Sum));
                        command = CommandGenerator.GetCommand(KitCommand.PaymentData, data.ToArray());
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                        if (response == null)
                            throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                        if (response[0] != 0)
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }

                    {
                        // Close payload: a single byte 1, then the total encoded by
                        // ConvertToPrice5 (Size bytes), then the check text in code page 866 with
                        // no length prefix, so the text runs to the end of the payload.
                        var data = new List<byte>();
                        data.Add(1);
                        var sum = ByteValue.ConvertToPrice5(subjects.Sum(x => x.Sum));
                        for (int i = 0; i < sum.Size; i++)
                            data.Add(sum.ToArray()[i]);
                        data.AddRange(CurrentEncoding.GetBytes(text));

                        command = CommandGenerator.GetCommand(KitCommand.Check, data.ToArray());
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                        if (response == null)
                            throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                        if (response[0] != 0)
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }
                }
            }
            catch (IOException)
            {
                // Port I/O failures surface as NoAnswer; CashregisterExceptions and all other
                // exceptions pass through unchanged via the rethrow below.
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Queries the fiscal storage state first and the registration parameters second, on one
        /// port. It returns early with NotFiscally, a converted error or NoAnswer, and reaches
        /// Regular only when a known default tax type is derived from the tax mask.
        /// </summary>
        public CashregisterStateEnum Initialize()
        {
            try
            {
                byte[] command;
                var fiscalStorageState = (byte)0;

                // Opened outside a using, so the finally below disposes it on every return path,
                // including the early ones.
                var port = this.GetOpenPort();
                try
                {
                    command = CommandGenerator.GetCommand(KitCommand.GetFiscalStorageState);
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response != null)
                    {
                        if (response[0] == 0)
                        {
                            fiscalStorageState = response[1];
                            // Reply layout used here: byte 1 is the storage state, byte 5 holds
                            // flags, and bytes 11 to 26 are the FN as 16 ASCII characters, not
                            // trimmed, unlike RNM and INN.
                            this.FN = ASCIIEncoding.ASCII.GetString(response, 11, 16);
                            if ((response[5] & 0x8) > 0)
                                this.No5DaysOFD = true;
                        }
                        else
                            return TerminalFAHelper.ConvertState((ErrorCode)response[1]);
                    }
                    else
                        return CashregisterStateEnum.NoAnswer;

                    // Не зарегистрированы
                    if (fiscalStorageState == 1 || (fiscalStorageState & 0x4) > 0)
                    {
                        // A state of exactly 1, or any state with bit 0x04 set (for example 5 or
                        // 12), is treated as not registered, and the registration query is
                        // skipped.
                        this.NotFiscally = true;
                        return CashregisterStateEnum.NotFiscally;
                    }

                    command = CommandGenerator.GetCommand(KitCommand.RegistrationParameters);
                    port.Write(command, 0, command.Length);
                    response = this.ReadResponse(port);
                    if (response != null)
                    {
                        if (response[0] == 0)
                        {
                            // Registration reply layout: bytes 1 to 20 are the RNM and 21 to 32
                            // the INN, both ASCII and trimmed; byte 34 is the tax mask and byte 35
                            // the agent mask. A zero tax mask means not registered.
                            var taxMask = response[34];
                            // Не зарегистрированы
                            if (taxMask == 0)
                            {
                                this.NotFiscally = true;
                                return CashregisterStateEnum.NotFiscally;
                            }

                            this.RNM = ASCIIEncoding.ASCII.GetString(response, 1, 20).Trim();
                            this.INN = ASCIIEncoding.ASCII.GetString(response, 21, 12).Trim();

                            this.AgentMask = response[35];
                            // GetDefaultTax picks one tax type from the mask. If it yields
                            // Unknown, InitError is returned, while the cached RNM, INN and
                            // AgentMask stay set.
                            this.DefaultTaxType = TerminalFAHelper.GetDefaultTax(taxMask);
                            return this.DefaultTaxType == TaxType.Unknown ? CashregisterStateEnum.InitError : CashregisterStateEnum.Regular;
                        }
                        else
                            return TerminalFAHelper.ConvertState((ErrorCode)response[1]);
                    }
                    else
                        return CashregisterStateEnum.NoAnswer;
                }
                finally
                {
                    if (port != null)
                        port.Dispose();
                }
            }
            catch (IOException)
            {
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Answers from cached Initialize results, without touching the port, when the device is
        /// not registered or has no tax type. Otherwise it asks for the terminal status, and
        /// GetState itself throws on an error reply or no answer.
        /// </summary>
        public CashregisterStateEnum GetCashregisterStatus()
        {
            if (NotFiscally)
                return CashregisterStateEnum.NotFiscally; // Не зарегистрированы
            if (DefaultTaxType == TaxType.Unknown)
                return CashregisterStateEnum.InitError; // Ошибка инициализации

            var status = this.GetState();
            if (status.Result != ErrorCode.OK)
                throw new CashregisterException(TerminalFAHelper.ConvertState(status.Result), status.Result.GetTypeDescription());

            // Проверить на предмет ошибок печати
            if (status.PrinterStatus != TerminalFAPrinterStatus.OK)
            {
                this.LastPrinterStatus = (byte)status.PrinterStatus;
                return CashregisterStateEnum.PrinterError;
            }

            return CashregisterStateEnum.Regular;
        }

        /// <summary>
        /// Brings the device to a state where a check can be opened: it cancels any document in
        /// progress, then either probes the open session or opens a new one. Unlike the other
        /// methods, a port I/O failure here is returned as NoAnswer instead of thrown.
        /// </summary>
        public CashregisterStateEnum Validate()
        {
            try
            {
                if (NotFiscally)
                    return CashregisterStateEnum.NotFiscally; // Не зарегистрированы
                if (DefaultTaxType == TaxType.Unknown)
                    return CashregisterStateEnum.InitError; // Ошибка инициализации

                var fn = this.GetFiscalStorageStatus();
                if (fn.Result != ErrorCode.OK)
                    throw new CashregisterException(TerminalFAHelper.ConvertState(fn.Result), fn.Result.GetTypeDescription());

                ErrorCode result;
                // Open-session branch: after any current document is cleared, a BeginCheck is sent
                // as a probe.
                if (fn.SessionIsOpen)
                {
                    if (fn.CurrentDocument != 0)
                    {
                        result = this.CancelDocument();
                        if (result != ErrorCode.OK)
                            throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());
                    }

                    byte[] response;
                    // The port is closed before CancelDocument, CloseSession or OpenSession run,
                    // since each of them opens its own port with the same name.
                    using (var port = this.GetOpenPort())
                    {
                        var command = CommandGenerator.GetCommand(KitCommand.BeginCheck);
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                    }

                    if (response == null)
                        return CashregisterStateEnum.NoAnswer;

                    // The probe opened a check, so the session accepts checks; the check is
                    // cancelled at once so no empty check is left open.
                    if (response[0] == 0)
                    {
                        // Чек открыт, закрываем
                        result = this.CancelDocument();
                        if (result != ErrorCode.OK)
                            throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());
                        else
                            return CashregisterStateEnum.Regular;
                    }
                    else
                    {
                        // Only Session24 is recovered from, by closing the session and opening it
                        // again; any other error throws.
                        result = (ErrorCode)response[1];
                        if (result != ErrorCode.Session24)
                            throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());
                    }

                    // Срок действия сессии, для восстановления переоткрываем
                    result = this.CloseSession();
                    if (result != ErrorCode.OK)
                        throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());

                    result = this.OpenSession();
                    if (result != ErrorCode.OK)
                        throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());

                    return CashregisterStateEnum.Regular;
                }
                else
                {
                    // Closed-session branch: any pending document is cancelled before a new
                    // session is opened.
                    if (fn.CurrentDocument != 0)
                    {
                        result = this.CancelDocument();
                        if (result != ErrorCode.OK)
                            throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());
                    }

                    result = this.OpenSession();
                    if (result != ErrorCode.OK)
                        throw new CashregisterException(TerminalFAHelper.ConvertState(result), result.GetTypeDescription());

                    return CashregisterStateEnum.Regular;
                }
            }
            catch (IOException)
            {
                // Only the probe block above opens the port directly; the helper methods convert
                // or swallow their own I/O errors, so those never reach this catch.
                return CashregisterStateEnum.NoAnswer;
            }
        }

        public CashregisterStateEnum OpenSessionManual()
        {
            throw new NotImplementedException("Метод не реализован");
        }

        public CashregisterStateEnum CloseSessionManual()
        {
            throw new NotImplementedException("Метод не реализован");
        }

        public CashregisterStateEnum PrintMoneyCounters()
        {
            throw new NotImplementedException("Метод не реализован");
        }

        /// <summary>
        /// Nothing to release, because no port is held between calls.
        /// </summary>
        public void Dispose()
        {
        }  
        
        /// <summary>
        /// Opens a session in two steps on one port: BeginOpenSession with a one-byte payload of 1,
        /// then OpenSession, which is sent only when the first succeeds. Any exception, including
        /// indexing a null reply when the device does not answer, is reported as
        /// ErrorCode.UnknownError.
        /// </summary>
        private ErrorCode OpenSession()
        {
            try
            {
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.BeginOpenSession, new byte[] { 1 });
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response[0] == 0)
                    {
                        command = CommandGenerator.GetCommand(KitCommand.OpenSession);
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                        if (response[0] != 0)
                            return (ErrorCode)response[1];
                        return ErrorCode.OK;
                    }

                    return (ErrorCode)response[1];
                }
            }
            catch
            {
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Mirrors OpenSession using BeginCloseSession and CloseSession; a missing reply or any
        /// exception likewise becomes UnknownError.
        /// </summary>
        private ErrorCode CloseSession()
        {
            try
            {
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.BeginCloseSession, new byte[] { 1 });
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response[0] == 0)
                    {
                        command = CommandGenerator.GetCommand(KitCommand.CloseSession);
                        port.Write(command, 0, command.Length);
                        response = this.ReadResponse(port);
                        if (response[0] != 0)
                            return (ErrorCode)response[1];
                        return ErrorCode.OK;
                    }

                    return (ErrorCode)response[1];
                }
            }
            catch
            {
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// Sends a single CancelDocument command and returns OK, the device ErrorCode, or
        /// UnknownError when anything throws, including a missing reply.
        /// </summary>
        private ErrorCode CancelDocument()
        {
            try
            {
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.CancelDocument);
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response[0] == 0)
                        return ErrorCode.OK;
                    return (ErrorCode)response[1];
                }
            }
            catch
            {
                return ErrorCode.UnknownError;
            }
        }

        /// <summary>
        /// An error reply or no reply throws CashregisterException instead of returning a failed
        /// Result.
        /// </summary>
        private TerminalFAStatus GetState()
        {
            try
            {
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.GetStatus);
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response != null)
                    {
                        // Status layout: bytes 1 to 12 are the factory number in code page 866;
                        // bytes 13 to 17 are the year as an offset from 2000, then month, day,
                        // hour and minute, with seconds set to 0. Byte 18 is nonzero for fatal
                        // errors and byte 19 is the printer status. Out-of-range date bytes make
                        // the DateTime constructor throw, and the final catch rethrows that.
                        if (response[0] == 0)
                            return new TerminalFAStatus
                            {
                                Result = ErrorCode.OK,
                                FactoryNumber = CurrentEncoding.GetString(response, 1, 12),
                                CurrentDateTime = new DateTime(response[13] + 2000, response[14], response[15], response[16], response[17], 0),
                                FatalErrors = response[18] != 0,
                                PrinterStatus = (TerminalFAPrinterStatus)response[19]
                            };
                        else
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                }
            }
            catch (IOException)
            {
                // IOException from opening or writing the port becomes NoAnswer; other exceptions
                // are rethrown.
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the same GetFiscalStorageState command as Initialize but keeps the raw fields:
        /// byte 1 life phase, byte 2 current document, byte 3 document data, byte 4 nonzero when a
        /// session is open, byte 5 flags. Errors throw the same way as in GetState.
        /// </summary>
        private FiscalStorageStatus GetFiscalStorageStatus()
        {
            try
            {
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.GetFiscalStorageState);
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response != null)
                    {
                        if (response[0] == 0)
                            return new FiscalStorageStatus
                            {
                                Result = ErrorCode.OK,
                                LifePhase = (FiscalStorageLifePhase)response[1],
                                CurrentDocument = response[2],
                                DocumentData = response[3],
                                SessionIsOpen = response[4] != 0,
                                Flags = response[5]
                            };
                        else
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                }
            }
            catch (IOException)
            {
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The reply is read and discarded, so only exceptions from opening or writing the port
        /// reach the caller.
        /// </summary>
        public void PrintLine(string text)
        {
            var data = new List<byte>();
            data.Add(0); // Номер секции
            data.Add(0); // Шрифт
            data.AddRange(CurrentEncoding.GetBytes(text));

            var command = CommandGenerator.GetCommand(KitCommand.Print, data.ToArray());
            using (var port = this.GetOpenPort())
            {
                port.Write(command, 0, command.Length);
                ReadResponse(port);
            }
        }

        /// <summary>
        /// Same pattern as PrintLine with no payload: the reply is read and discarded.
        /// </summary>
        public void Cut()
        {
            var command = CommandGenerator.GetCommand(KitCommand.Cut);
            using (var port = this.GetOpenPort())
            {
                port.Write(command, 0, command.Length);
                ReadResponse(port);
            }
        }

        /// <summary>
        /// Returns an opened port that the caller owns and must dispose; each caller here wraps it
        /// in a using or a finally. Only the baud rate, stop bits, parity and timeouts are set; the
        /// other properties keep their SerialPort defaults. Open throws if the port cannot be
        /// opened.
        /// </summary>
        private SerialPort GetOpenPort()
        {
            var port = new SerialPort(this.PortName);
            port.BaudRate = 115200;
            port.StopBits = StopBits.One;
            port.Parity = Parity.None;
            port.ReadTimeout = READ_TIMEOUT * 1000;
            port.WriteTimeout = 1000;
            port.Open();

            return port;
        }

        /// <summary>
        /// Получить ответ устройства
        /// </summary>
        /// <param name="port">Порт</param>
        private byte[] ReadResponse(SerialPort port)
        {
            try
            {
                // Cleared first so that LastResponse is null after any failed read.
                this.LastResponse = null;

                // 1030 bytes fit a 4-byte header, up to 1024 body bytes and 2 trailing bytes. A
                // declared length above 1024 makes the body Read exceed the buffer and throw, so
                // null is returned.
                var buffer = new byte[1030];
                // Header bytes are read one at a time, each subject to the port ReadTimeout.
                for (int i = 0; i < 4; i++)
                    port.Read(buffer, i, 1);

                // Bytes 2 and 3 hold the body length high byte first; for example, 0x01 and 0x02
                // give 258. The body plus 2 more bytes follow, so a full frame is length + 6
                // bytes, 264 in this example.
                var length = buffer[2] << 8;
                length += buffer[3];
                var time = DateTime.Now;
                // Polls every 50 ms until the whole remainder is buffered or READ_TIMEOUT seconds
                // pass; after that timeout it still attempts the read, which then relies on
                // ReadTimeout.
                while (port.BytesToRead < length + 2)
                {
                    System.Threading.Thread.Sleep(50);
                    if (DateTime.Now.Subtract(time) > TimeSpan.FromSeconds(READ_TIMEOUT))
                        break;
                }

                port.Read(buffer, 4, length + 2);
                // The frame is trimmed to its declared size before ResponseParser validates it and
                // extracts the data block that callers index as status byte and payload.
                buffer = buffer.Take(length + 6).ToArray();
                if (ResponseParser.IsValid(buffer))
                {
                    this.LastResponse = ResponseParser.GetData(buffer);
                    return this.LastResponse;
                }
            }
            catch { }
            // Timeouts, invalid frames and every other exception end here as null, which the
            // callers that check the reply treat as no answer.
            return null;
        }

        /// <summary>
        /// Byte 1 nonzero means the session is open. Session and check numbers are 16-bit values
        /// low byte first, unlike the frame length; for example, bytes 0x2C, 0x01 give 300. Error
        /// replies and no reply throw, and IOException becomes NoAnswer.
        /// </summary>
        public SessionParameters GetSessionParameters()
        {
            try
            {
                using (var port = this.GetOpenPort())
                {
                    var command = CommandGenerator.GetCommand(KitCommand.GetCurrentSessionParameters);
                    port.Write(command, 0, command.Length);
                    var response = this.ReadResponse(port);
                    if (response != null)
                    {
                        if (response[0] == 0)
                            return new SessionParameters
                            {
                                Result = ErrorCode.OK,
                                SessionIsOpen = response[1] != 0,
                                SessionNumber = response[2] + (response[3] << 8),
                                CheckNumber = response[4] + (response[5] << 8),
                            };
                        else
                            throw new CashregisterException(TerminalFAHelper.ConvertState((ErrorCode)response[1]), ((ErrorCode)response[1]).GetTypeDescription());
                    }
                    else
                        throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
                }
            }
            catch (IOException)
            {
                throw new CashregisterException(CashregisterStateEnum.NoAnswer, string.Empty);
            }
            catch
            {
                throw;
            }
        }
      
        /// <summary>
        /// Является ли контрольное устройство кассой
        /// </summary>
        /// <param name="port">Порт</param>
        public static bool ItsYou(SerialPort port, out string softVersion)
        {
            // Probes a port supplied by the caller, opening it if needed and leaving it open;
            // softVersion stays empty unless the device is recognised.
            softVersion = string.Empty;
            try
            {
                var command = CommandGenerator.GetCommand(KitCommand.GetFirmwareVersion);
                if (!port.IsOpen)
                    port.Open();
                port.Write(command, 0, command.Length);
                // Instead of framed reading, this waits a fixed 200 ms and takes whatever has
                // arrived as one frame, so only bytes already received are read.
                System.Threading.Thread.Sleep(200);

                if (port.BytesToRead != 0)
                {
                    var result = new byte[port.BytesToRead];
                    port.Read(result, 0, result.Length);
                    if (ResponseParser.IsValid(result))
                    {
                        result = ResponseParser.GetData(result);
                        // A two-byte reply with status 1 and InvalidFormat still counts as a
                        // match, with the placeholder version "X.X.X". Any other reply counts only
                        // with status 0, and the rest of its bytes are the version text in code
                        // page 866.
                        if (result.Length == 2)
                        {
                            if (result[0] == 1 && result[1] == (int)ErrorCode.InvalidFormat)
                            {
                                softVersion = "X.X.X";
                                return true;
                            }
                        }
                        else
                        {
                            if (result[0] == 0)
                            {
                                softVersion = CurrentEncoding.GetString(result.Skip(1).ToArray());
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            // Any exception, such as a port that cannot be opened or an empty data block, also
            // gives false.
            return false;
        }

        /// <summary>
        /// Copies every setting onto the port when both arguments are non-null. An exception from a
        /// setter stops the copy partway and is swallowed, so the settings applied before it stay
        /// in place.
        /// </summary>
        private static void SetPortSettings(SerialPort port, Common.PortSettings.PortSettings settings)
        {
            try
            {
                if (settings != null)
                {
                    if (port != null)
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
            }
            catch { }
        }
    }
}
