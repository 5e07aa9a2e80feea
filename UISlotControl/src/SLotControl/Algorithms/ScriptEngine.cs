/*
 * Compiles C# source text into an in-memory assembly and then creates objects from it by type
 * name. Compile must run first, because it stores the compiler results in a field that CreateClass
 * reads. Each later Compile call replaces those results. A build that reports any diagnostic
 * raises an exception carrying all of them.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text;

namespace SLotControl.Algorithms
{
    internal class ScriptEngine
        {
            /// <summary>
            /// Set by Compile and read by CreateClass. It is null until Compile has run, so calling
            /// CreateClass first fails.
            /// </summary>
            private CompilerResults Results;

            /// <summary>
            /// Компилирует скрипт и загружает его сборки
            /// </summary>
            /// <param name="_source">Текст скрипта</param>
            /// <param name="_assemblies">Массив сборок для скрипта</param>
            public void Compile(string _source, string[] _assemblies)
            {
                //Создаём параметры для компилятора.
                CompilerParameters parameters = new CompilerParameters();

                //Сборка будет находиться в памяти
                parameters.GenerateInMemory = true;

                // A null array just means the script references nothing beyond the compiler's
                // defaults.
                if (_assemblies != null)
                {
                    //Подключаем сборки для использования в скрипте
                    foreach (string item in _assemblies)
                        parameters.ReferencedAssemblies.Add(item);
                }

                //Создаём объект компилятора
                Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider();

                //Запускаем компиляцию
                Results = provider.CompileAssemblyFromSource(parameters, _source);

                {

                    // The Errors collection also holds warnings, so a build with only warnings
                    // throws too. The message joins every entry's text with no separator.
                    if (Results.Errors.Count > 0)
                    {
                        StringBuilder st = new StringBuilder();
                        for (int i = 0; i < Results.Errors.Count; i++)
                        {
                            st.Append(Results.Errors[i]);
                        }
                        throw new InvalidOperationException(st.ToString());
                    }
                }

            }

            /// <summary>
            /// CreateInstance uses the parameterless constructor and returns null when the compiled
            /// assembly has no type with that full name.
            /// </summary>
            public object CreateClass(string _className)
            {
                object runClass = Results.CompiledAssembly.CreateInstance(_className);

                return runClass;
            }
        }
}
