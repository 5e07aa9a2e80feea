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

namespace pelranix
{
    public static partial class Logs
    {
        /// <summary>Связи с интернетом нет: выставляется на время цикла обмена с сервером</summary>
        public static bool LogNotEnableFlag { get; set; }

        /// <summary>Журнал статистики подходов к терминалу за день (Static_dd-MM-yyyy.txt), строка со временем</summary>
        public static void AddToStaticLog(string line)
        {
            Append("Static_" + DateTime.Now.ToString("dd-MM-yyyy") + ".txt", line);
        }

        /// <summary>То же, но строка пишется без отметки времени</summary>
        public static void AddToStaticLogWithoutDate(string line)
        {
            AppendPlain("Static_" + DateTime.Now.ToString("dd-MM-yyyy") + ".txt", line);
        }
    }
}
