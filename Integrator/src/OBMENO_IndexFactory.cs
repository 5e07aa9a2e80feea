/*
 * Keeps one shared OBMENO_Index in static state and returns it, building a new one when none
 * exists yet or the cached one is more than 30 minutes old.
 */
using System;

namespace Integrator
{
    public class OBMENO_IndexFactory
    {
        private static OBMENO_Index Page { get; set; }
        private static DateTime _lastCreateDate = DateTime.Now;

        public static OBMENO_Index GetInstance(App app)
        {
            // Created at 10:00 and requested at 10:31, the page is rebuilt. Exactly 30 minutes is
            // not enough, because the test is strictly greater.
            if (Page == null || DateTime.Now.Subtract(_lastCreateDate) > TimeSpan.FromMinutes(30))
            {
                Page = new OBMENO_Index(app);
                _lastCreateDate = DateTime.Now;
            }

            return Page;
        }
    }
}
