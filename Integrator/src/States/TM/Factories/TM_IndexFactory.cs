/*
 * Creates the TM index state, choosing the page class from TMThemeNumber. The values 2, 3 and 4
 * select their numbered pages; any other value, including the default 0, selects the plain Index.
 * The last state created is cached and is returned unchanged only when newObject is false and a
 * cached state exists.
 */
using System;


namespace Integrator.States.TM.Factories
{
    public static class TM_IndexFactory
    {
        /// <summary>
        /// With newObject false, the cached state is reused even if TMThemeNumber has changed since
        /// it was built.
        /// </summary>
        private static IBaseState Page { get; set; }

        public static int TMThemeNumber
        {
            get;
            set;
        }

        public static IBaseState GetInstance(App app, bool newObject = true)
        {
            if (Page == null || newObject)
            {
                switch (TMThemeNumber)
                {
                    case 2:
                        Page = new TM_Index<Pages.TM.Index2>(app);
                        break;
                    case 3:
                        Page = new TM_Index<Pages.TM.Index3>(app);
                        break;
                    case 4:
                        Page = new TM_Index<Pages.TM.Index4>(app);
                        break;
                    default:
                        Page = new TM_Index<Pages.TM.Index>(app);
                        break;
                }
            }

            return Page;
        }
    }
}
