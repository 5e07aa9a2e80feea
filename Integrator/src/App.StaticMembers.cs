/*
 * Adds static members shared across the App class: a lock object, an argument array that starts
 * empty, one named-pipe client created when the type initializes, and a substring test on strings.
 */
using System;
using System.Linq;
using System.Windows;
using System.ServiceModel;
using System.Net.Sockets;
using System.Windows.Media.Animation;
using pelranix;
using UI;
using ClientServer;
using pelranix.TM;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using Integrator.States;
using System.Management;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
namespace Integrator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Shared monitor object: code that locks on it runs one section at a time.
        /// </summary>
        internal static object firmwareLocker = new object();

        internal static string[] args = new string[] { };

        static pelranix.NetNamedPipeServiceClient instance = new pelranix.NetNamedPipeServiceClient();

        /// <summary>
        /// A null argument throws from Contains.
        /// </summary>
        private static bool IsAmmyyAddress(string s) { return s.Contains("rl.ammyy.com"); }
    }
}
