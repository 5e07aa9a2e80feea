/*
 * Turns a numeric result code into a human-readable Russian message. A static table of codes 0
 * through 21 is filled once, before first use, and MessageError reads from it, using a fixed
 * fallback text for any other code.
 */
using System.Collections.Generic;

namespace ClientServer
{
    public static class ErrorCode
    {
        /// <summary>
        /// Shared by every caller and written only by the static constructor, so after type
        /// initialization it is only read.
        /// </summary>
        private static Dictionary<int, string> dictonary = new Dictionary<int, string>();

        /// <summary>
        /// Each code is added once; a repeated key here would make Dictionary.Add throw, and the
        /// type would then fail to initialize.
        /// </summary>
        static ErrorCode()
        {
            dictonary.Add(0, "успех");
            dictonary.Add(1, "неверный протокол запроса");
            dictonary.Add(2, "пустой заголовок");
            dictonary.Add(3, "пустое тело");
            dictonary.Add(4, "заголовок не корректен");
            dictonary.Add(5, "тело не корректно");
            dictonary.Add(6, "цифровая подпись заголовка не верна");
            dictonary.Add(7, "цифровая подпись тела не верна");
            dictonary.Add(8, "другая неизвестная ошибка на сервисе");
            dictonary.Add(9, "неверная пара логин / номер терминала");
            dictonary.Add(10, "неизвестная ошибка на сервисе");
            dictonary.Add(11, "неверный тип терминала");
            dictonary.Add(12, "терминал заблокирован");
            dictonary.Add(13, "неверный тип персоны");
            dictonary.Add(14, "персона заблокирована");
            dictonary.Add(15, "агент заблокирован");
            dictonary.Add(16, "ошибка при формировании самоподписи");
            dictonary.Add(17, "ошибка при извлечении персоны, терминала, агента из базы");
            dictonary.Add(18, "выполнение данного запроса возможно только по защищенному каналу");
            dictonary.Add(19, "ошибка на сервере при проверке сертификата");
            dictonary.Add(20, "неверный тип запроса");
            dictonary.Add(21, "версия программного обеспечения устарела");
        }

        
        /// <summary>
        /// Accepts any int: for example 12 returns its stored text, while -1 or 22 fall through to
        /// the fallback message below.
        /// </summary>
        public static string MessageError(int code)
        {
            if (dictonary.ContainsKey(code))
            {
                return dictonary[code];
            }
            return "Комментарий к ошибке отсутсвует";
        }
    }
}
