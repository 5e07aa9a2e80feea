/*
 * Keeps one cached SmartSafe_Index: GetInstance builds a new one when none exists or the cached
 * one is more than 30 minutes old, and otherwise reinitializes its timer and returns the same
 * object.
 */
using System;
using Pages;

namespace Integrator
{
    public class SmartSafe_IndexFactory
    {
        private static DateTime _lastCreateDate = DateTime.Now;
        private static SmartSafe_Index Page { get; set; }
        public static SmartSafe_Index GetInstance(App app)
        {
            if (Page == null || DateTime.Now.Subtract(_lastCreateDate) > TimeSpan.FromMinutes(30))
            {
                Page = new SmartSafe_Index(app);
                _lastCreateDate = DateTime.Now;
            }
            else
            {
                Page.ReInitializeTimer();
            }
            
            return Page;
        }
    }
}
