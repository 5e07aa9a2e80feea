using System;

namespace pelranix
{
    public delegate void MyEventHandlerStringArg(string s);

    public static partial class Logs
    {
        /// <summary>Строка, добавленная в общий журнал (для окна журнала)</summary>
        public static event MyEventHandlerStringArg AddLogEvent;

        private static void RaiseAddLogEvent(string message)
        {
            MyEventHandlerStringArg handler = AddLogEvent;
            if (handler != null)
                handler(string.Format("[{0:HH:mm:ss}]{1}{2}", DateTime.Now, message, Environment.NewLine));
        }
    }
}
