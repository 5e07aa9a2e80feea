/*
 * Entry point that starts the WPF App inside a single-instance wrapper, after lowercasing the
 * command-line arguments, stripping hyphens and mapping the alias "winprt" to "prtwin".
 */
using Integrator.States.Church;
using Integrator.States.PinPadTheme;
using Integrator.States;
using Microsoft.VisualBasic.ApplicationServices;
using System;
using Integrator.States.Tele2SP;



namespace Integrator
{
	public class StartUp
	{
	    [STAThread]
        public static void Main(string[] args)
        {
            var breaker = new SingleInstanceApplicationWrapper(args);

            breaker.Run(args);
        }
	}

    public class SingleInstanceApplicationWrapper:WindowsFormsApplicationBase
    {
        private readonly string[] args;
        private App app = null;
        public SingleInstanceApplicationWrapper(string[] a)
        {
            args = a;
            if (args != null)
                for (int i = 0; i < args.Length; i++)
                {
                    // Example: "-WinPrt" becomes "winprt" and is then rewritten to "prtwin". The
                    // array is changed in place before App.args receives it.
                    args[i] = args[i].ToLower().Replace("-", string.Empty);

                    if (args[i] == "winprt")
                        args[i] = "prtwin";
                }

            // A second launch is passed to OnStartupNextInstance, which ignores it.
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(StartupEventArgs e)
        {
            App.args = args;
            app = new App();
            // Blocks until the WPF App exits; returning false then keeps the base class from
            // starting its own Windows Forms run loop.
            app.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            
        }
    }
}
