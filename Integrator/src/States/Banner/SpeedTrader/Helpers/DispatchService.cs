/*
 * Runs actions on the dispatcher of the current WPF application. Both methods do nothing when
 * there is no current Application. They run the action inline when there is no dispatcher or the
 * caller is already on its thread. Otherwise Invoke blocks until the action has run at Background
 * priority, and BeginInvoke queues it and returns at once.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    public static class DispatchService
    {
        public static void Invoke(Action action)
        {
            if (Application.Current == null)
                return;

            Dispatcher dispatchObject = Application.Current.Dispatcher;
            if (dispatchObject == null || dispatchObject.CheckAccess())
            {
                action();
            }
            else
            {
                dispatchObject.Invoke(DispatcherPriority.Background, action);
            }
        }

        public static void BeginInvoke(Action action)
        {
            if (Application.Current == null)
                return;

            Dispatcher dispatchObject = Application.Current.Dispatcher;
            if (dispatchObject == null || dispatchObject.CheckAccess())
            {
                action();
            }
            else
            {
                dispatchObject.BeginInvoke(DispatcherPriority.Background, action);
            }
        }
    }
}
