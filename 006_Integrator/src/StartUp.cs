using Integrator.States.Church;
using Integrator.States.Gascounter;
using Integrator.States.Hockey;
using Integrator.States.IFree;
using Integrator.States.Ostankino;
using Integrator.States.PinPadTheme;
using Integrator.States.PlasticHandling;
using Integrator.States.Special;
using Integrator.States.Voucher;
using Integrator.States.ZahlKult;
using Integrator.States;
using Integrator.UI;
using Integrator.States.Benzin;
using Microsoft.VisualBasic.ApplicationServices;
using System;
using Integrator.States.Chelal;
using Integrator.States.Ichepetovka;
using Integrator.States.Ifree;
using Integrator.States.Informing;
using Integrator.States.Insurance;
using Integrator.States.RenneBex;
using Integrator.States.RenneBex.Pages;
using Integrator.States.Mti;
using Integrator.States.MusicTerminal;
using Integrator.States.PaymentForbidden;
using Integrator.States.Phones;
using Integrator.States.Quik;
using Integrator.States.RefillPhone;
using Integrator.States.Remontniy;
using Integrator.States.Social;
using Integrator.States.Tele2SP;
using Integrator.States.Tm;
using Integrator.States.Urfodom.FindCheck;
using Integrator.States.Vodohod;
using Integrator.States.ZahlKult.Handlers;
using Integrator.States.ZahlKult.Pages;
using Page1 = Integrator.States.Church.Page1;
using Page2 = Integrator.States.Church.Page2;



namespace Integrator
{
	/// <summary>
	/// Entry point; it hands startup to the single-instance wrapper.
	/// </summary>
	public class StartUp
	{
	    /// <summary>
	    /// WPF and WinForms UI need a single-threaded apartment.
	    /// </summary>
	    [STAThread]
        public static void Main(string[] args)
        {
            var breaker = new SingleInstanceApplicationWrapper(args);

            breaker.Run(args);
        }
	}

    /// <summary>
    /// Allows only one running instance; a second launch only raises OnStartupNextInstance, which
    /// does nothing here.
    /// </summary>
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
                    // Switches are made case-insensitive and have dashes stripped, so "-WinPrt"
                    // becomes "winprt" and is then mapped to "prtwin".
                    args[i] = args[i].ToLower().Replace("-", string.Empty);

                    if (args[i] == "winprt")
                        args[i] = "prtwin";
                }

            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(StartupEventArgs e)
        {
            App.args = args;
            app = new App();
            app.Run();
            // Returning false stops the base class from starting its own form loop once the WPF
            // app has exited.
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            
        }
    }
}
