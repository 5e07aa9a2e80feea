/*
 * Compiles two C# source strings supplied at runtime and calls into them by reflection. One yields
 * a slot combination string and the other a bounded integer. SetCode builds both at once. Until it
 * runs, Code and Code2 stay null, so the run methods return an empty string or 0. The engines,
 * instances and MethodInfo objects live in static fields shared by every caller. Failures at call
 * time come back as empty or 0 instead of exceptions.
 */
using System;
using System.Reflection;

namespace SLotControl.Algorithms
{
    public static class DynamicRunner
    {
        private static ScriptEngine engine;
        private static object run;
        private static MethodInfo myMethod;

        private static ScriptEngine engine2;
        private static object run2;
        private static MethodInfo myMethod2;

        /// <summary>
        /// Get Slot
        /// </summary>
        private static string Code { get; set; }

        /// <summary>
        /// Get Integer
        /// </summary>
        private static string Code2 { get; set; }

        public static void SetCode(string code, string code2)
        {
            Code = code;
            Code2 = code2;

            engine = new ScriptEngine();
            // The running assembly's file is passed as a reference so the script can use this
            // assembly's types.
            engine.Compile(Code, new string[] { Assembly.GetExecutingAssembly().Location });
            run = engine.CreateClass("ScriptCode.CombinationGeneratorClass");
            myMethod = run.GetType().GetMethod("GetCombination");

            engine2 = new ScriptEngine();
            engine2.Compile(Code2, new string[] { Assembly.GetExecutingAssembly().Location });
            run2 = engine2.CreateClass("ScriptCode.NumberGenerator");
            myMethod2 = run2.GetType().GetMethod("GetValue");
        }

        public static string RunCode()
        {
            if (string.IsNullOrEmpty(Code))
            {
                return string.Empty;
            }

            try
            {
                // Any exception is mapped to an empty string. That covers exceptions thrown inside
                // the script, which MethodInfo.Invoke wraps in TargetInvocationException, and a
                // non-string result failing the cast.
                return (string)myMethod.Invoke(run, null);
            }
            catch
            {
                return string.Empty;
            }
        }

        public static int RunCode2(int from, int to)
        {
            if (string.IsNullOrEmpty(Code2))
            {
                return 0;
            }

            try
            {
                object[] prm = { from, to };

                // Boxed arguments go in the order from, to. A result that isn't a boxed int fails
                // the unboxing cast and yields 0.
                return (int)myMethod2.Invoke(run2, prm);
            }
            catch
            {
                return 0;
            }
        }

        public static bool IsReady
        {
            get
            {
                string val = RunCode();
                if (String.IsNullOrEmpty(val))
                {
                    return false;
                }

                // A combination counts as valid only if it is exactly 15 characters long.
                if (val.Length != 15)
                {
                    return false;
                }

                // The number script deals the cards; one that failed to compile or throws would
                // give 0 on every call, and the card game would wait forever for a different card.
                try
                {
                    // The result is discarded. The call only proves GetValue can be invoked
                    // without throwing.
                    myMethod2.Invoke(run2, new object[] { 0, 13 });
                }
                catch
                {
                    return false;
                }

                return true;
            }
        }
    }
}
