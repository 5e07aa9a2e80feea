/*
 * Sends one request over a serial port and splits the reply into a result code and optional data
 * bytes, returning Fail on any error.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace devices.Validators.NvHelpers
{
    static public class NvSender
    {
        static public KeyValuePair<NvResult, byte[]> SendRequest(SerialPort port, byte[] requestBytes )
        {
            try
            {
                // Waits 500 ms, or 2000 ms when the first request byte is 0x01. Whatever has
                // arrived by then is taken as the whole reply.
                int delay = 500;
                if (requestBytes[0] == 0x01)
                    delay = 2000;

                port.Write(requestBytes, 0, requestBytes.Length);

                Thread.Sleep(delay);
                byte[] mes = new byte[port.BytesToRead];
                port.Read(mes, 0, mes.Length);
                // Both buffers are cleared so that stray bytes do not mix into the next exchange.
                port.DiscardInBuffer();
                port.DiscardOutBuffer();
                if (!NvWrapper.VerifyChecksum(mes))
                    throw new Exception("Wrong Checksum");

                // Drops three leading and two trailing bytes. From an 8-byte reply, byte 3 becomes
                // the result code and bytes 4–5 become slaveData; with only one data byte,
                // slaveData stays null.
                byte[] dataOnly = new byte[mes.Length - 5];
                Array.Copy(mes, 3, dataOnly, 0, dataOnly.Length);

                //первый байт либо OK либо STATUS, остальное - результат команды

                byte[] slaveData = null;

                if (dataOnly.Length > 1)
                {
                    slaveData = new byte[dataOnly.Length - 1];
                    Array.Copy(dataOnly, 1, slaveData, 0, slaveData.Length);
                }

                var resultData = new KeyValuePair<NvResult, byte[]>((NvResult)dataOnly[0], slaveData);


                return resultData;
            }
            catch(Exception ex)
            {
                // Any exception, including a checksum mismatch or a reply too short for the
                // slicing, is logged and turned into Fail with null data.
                pelranix.Logs.AddToProgrammerLog("NvSender exception: " + ex.Message);
                return new KeyValuePair<NvResult, byte[]>(NvResult.Fail, null);
            }
        }
    }
}
