/*
 * Reads and edits one string of name=value pairs separated by ';', kept trimmed in Source by the
 * constructor. Lookup methods return extracted text and catch their own exceptions, giving an
 * empty string or null instead; Remove and Replace build and return a new string without changing
 * Source. Remove, Replace and ToDictionary share a rule that lets a value hold ';': a pair ends at
 * the last ';' before the next '=' that follows a name character, so in "a=1;2;b=3" the value of a
 * is "1;2".
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace ClientServer
{
    public class StringParser
    {
        protected string Source
        {
            get;
            set;
        }

        /// <summary>
        /// A null source throws NullReferenceException here; trimming lets a leading name sit at
        /// index 0, which the lookups treat specially.
        /// </summary>
        public StringParser(string source)
        {
            Source = source.Trim();
        }

        /// <summary>
        /// Returns the text between the first '=' and the first ';' anywhere in Source, so
        /// "a=5;b=6" gives "5". If either is missing, or ';' comes first and Substring gets a
        /// negative length, the result is empty.
        /// </summary>
        public string GetFirstValue() {
            string result = String.Empty;
            try {				
				int equalIndex = Source.IndexOf('=');
                int delimiterIndex = Source.IndexOf(';');
				if (equalIndex != -1 && delimiterIndex != -1) {
                    equalIndex++;
                    result = Source.Substring(equalIndex, (delimiterIndex - equalIndex));
                }
			}
			catch {}
			return result;
        }

        /// <summary>
        /// Collects the values of all pairs, split further on spaces, each word followed by CR LF,
        /// so "a=x y;b=z" gives x, y and z on separate lines. Pieces without '=' are skipped.
        /// </summary>
        public string GetCustomValue()
        {
            string result = String.Empty;
            try
            {
                string[] list = Source.Split(';');
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(list[i]))
                    {
                        int equalIndex = list[i].IndexOf('=');
                        if (equalIndex != -1)
                        {
                            equalIndex++;
                            string value = list[i].Substring(equalIndex, (list[i].Length - equalIndex));
                            string[] arr = value.Split(' ');
                            for (int j = 0; j < arr.Length; j++)
                            {
                                if (!String.IsNullOrEmpty(arr[j]))
                                    result += arr[j] + "\r\n";
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Returns the value of paramName up to the next ';' or the end, or null when absent. A
        /// match at index 0 is used directly; a later one must follow ';', so "sid=" is not taken
        /// for "id". For "id=5;sid=7" and "sid": ";sid=" is at 4, the value starts at 9 and is "7".
        /// </summary>
        public string GetParamValue(string paramName)
        {
            string result;
            string param = paramName + "=";
            try
            {
                int startIndex = Source.IndexOf(param);
                if (startIndex == -1)
                    return null;
                else if (startIndex != 0)
                {
                    startIndex = Source.IndexOf(";" + param);
                    if (startIndex == -1)
                        return null;
                    startIndex++;
                }
                startIndex += param.Length;
                int endIndex = Source.IndexOf(';', startIndex);
                // A final pair has no closing ';', so its value runs to the end of Source.
                endIndex = endIndex == -1 ? Source.Length : endIndex;
                int count = endIndex - startIndex;
                result = Source.Substring(startIndex, count);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Finds the pair like GetParamValue, but the value runs up to the following "hash=", minus
        /// the one character before it, so ';' inside it survive: "a=1;b=x;y;hash=zz" gives "x;y"
        /// for b (start 6, hash at 10, length 3). A missing name yields null.
        /// </summary>
        public string GetLastValue(string paramName)
        {
            string result;
            string param = paramName + "=";
            try
            {
                int startIndex = Source.IndexOf(param);
                if (startIndex > 0)
                {
                    startIndex = Source.IndexOf(";" + param);
                    if (startIndex != -1)
                        startIndex++;
                }
                if (startIndex == -1)
                    return null;
                startIndex += param.Length;
                int endIndex = Source.IndexOf("hash=", startIndex);
                endIndex = endIndex == -1 ? Source.Length : endIndex;
                int count = endIndex - startIndex - 1;
                result = Source.Substring(startIndex, count);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns Source without the pair named paramName and its closing ';'; an absent name
        /// returns Source as is. For "a=1;b=2;c=3", removing b gives "a=1;c=3", and removing c
        /// gives "a=1;b=2;" with the trailing ';' kept.
        /// </summary>
        public string Remove(string paramName)
        {
            int nameIndex = Source.IndexOf(paramName + "=");
            if (nameIndex > 0)
            {
                nameIndex = Source.IndexOf(";" + paramName + "=");
                if (nameIndex != -1)
                    nameIndex++;
            }
            if (nameIndex != -1)
            {
                for (int i = nameIndex + paramName.Length + 1; i < Source.Length; i++)
                {
                    // The scan stops at the first ';' or the last character; the inner loop then
                    // moves i across any further ';' until a real next name begins.
                    if (Source[i] == ';' || i == Source.Length - 1)
                    {
                        //проверка на то, есть ли ';' внутри value
                        for (int j = i; j < Source.Length; j++)
                        {
                            //если встретили '=', то выходим из цикла
                            if (Source[j] == '=' && j != 0 && 
                                Source[j - 1] != ';' && Source[j - 1] != '=')
                            {
                                break;
                            }
                            //если встретили ';', то пропускаем его 
                            else if (Source[j] == ';')
                            {
                                i = j;
                            }
                        }
                        if (i != Source.Length - 1)
                        {
                            return (Source.Substring(0, nameIndex) + Source.Substring(i + 1));
                        }
                        else
                        {
                            return (Source.Substring(0, nameIndex));
                        }
                    }
                }
            }
            return Source;
        }

        /// <summary>
        /// Returns Source with the value of paramName swapped for newValue, keeping the name and
        /// the following ';'; an absent name returns Source. For "a=1;b=2", a gives "a=9;b=2", and
        /// b gives "a=1;b=9;" because a last pair gets ';' appended.
        /// </summary>
        public string Replace(string paramName, string newValue)
        {
            int nameIndex = Source.IndexOf(paramName + "=");
            if (nameIndex > 0)
            {
                nameIndex = Source.IndexOf(";" + paramName + "=");
                if (nameIndex != -1)
                    nameIndex++;
            }
            if (nameIndex != -1)
            {
                for (int i = nameIndex + paramName.Length + 1; i < Source.Length; i++)
                {
                    if (Source[i] == ';' || i == Source.Length - 1)
                    {
                        //проверка на то, есть ли ';' внутри value
                        for (int j = i; j < Source.Length; j++)
                        {
                            //если встретили '=', то выходим из цикла
                            if (Source[j] == '=' && j != 0 &&
                                Source[j - 1] != ';' && Source[j - 1] != '=')
                            {
                                break;
                            }
                            //если встретили ';', то пропускаем его 
                            else if (Source[j] == ';')
                            {
                                i = j;
                            }
                        }
                        if (i != Source.Length - 1)
                        {
                            return (Source.Substring(0, nameIndex + paramName.Length + 1) + newValue + Source.Substring(i));
                        }
                        else
                        {
                            return (Source.Substring(0, nameIndex + paramName.Length + 1) + newValue + ';');
                        }
                    }
                }
            }
            return Source;
        }

        /// <summary>
        /// Builds a map of all pairs, where a value may hold '=' and, under the shared rule, ';'.
        /// Empty or repeated keys are skipped, so the first occurrence wins: "a=1;b=x=y;a=2" gives
        /// a="1", b="x=y".
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            int start = 0;
            var current = 0;
            string value = string.Empty;
            string key = string.Empty;
            bool equalWasFound=false;
            for (int i = 0; i < Source.Length; i++)
            {
                // Only the first '=' after a pair starts ends the key; later ones stay inside the
                // value.
                if ((Source[i] == '=') && (!equalWasFound))
                {
                    key = Source.Substring(start, i - start);
                    current = i + 1;
                    equalWasFound = true;
                }
                else if (Source[i] == ';')
                {
                    for (int j = i; j < Source.Length; j++)
                    {
                        //если встретили '=', то выходим из цикла
                        if (Source[j] == '=' && j != 0 &&
                            Source[j - 1] != ';' && Source[j - 1] != '=')
                        {
                            break;
                        }
                        //если встретили ';', то пропускаем его 
                        else if (Source[j] == ';')
                        {
                            i = j;
                        }
                    }
                    value = Source.Substring(current, i - current);
                    start = i + 1;
                    equalWasFound = false;
                    if ((key!=string.Empty)&&(!result.Keys.Contains(key)))
                        result.Add(key, value);
                }
                else if (i==Source.Length-1)
                {
                    // The last pair has no closing ';', so its value includes the final character.
                    value = Source.Substring(current, i - current+1);
                    if ((key!=string.Empty)&&(!result.Keys.Contains(key)))
                        result.Add(key, value);

                }
            }
            return result;
        }
    }
}
