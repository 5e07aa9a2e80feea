/*
 * Keeps one shared VELRELIN main page, with the top-six list and the fixed provider id it was
 * built from. A later call rebuilds it only when the new top-six list differs from the stored one
 * or the fixed provider has changed.
 */
using System.Collections.Generic;
using pelranix;

namespace Integrator.States
{
    public static class VELRELIN_MainFactory
    {
        static VELRELIN_Main Page
        {
            get;
            set;
        }

        static List<MenuItem> Top6
        {
            get;
            set;
        }

        static string FixProviderID
        {
            get;
            set;
        }

        public static VELRELIN_Main GetInstance(App app)
        {

            if (Page == null)
            {
                Page = new VELRELIN_Main(app);
                Top6 = app.GetTop6();
                FixProviderID = app.GetFixedProvider();
            }
            else
            {
                try
                {
                    var newTop6 = app.GetTop6();
                    var newFixedProviderID = app.GetFixedProvider();
                    // With an old list of A, B, C and a new one of A, B, C, D, index 3 >= 3 causes
                    // a rebuild. A shorter new list with the same prefix, or an empty one, causes
                    // none. A changed fixed provider is noticed only when the new list has at
                    // least one item.
                    for (int i = 0; i < newTop6.Count; i++)
                    {
                        if (i >= Top6.Count || newTop6[i].VisualizationID != Top6[i].VisualizationID || newFixedProviderID != FixProviderID)
                        {
                            Page = new VELRELIN_Main(app);
                            Top6 = newTop6;
                            FixProviderID = newFixedProviderID;
                            break;
                        }
                    }
                }
                catch
                {

                }
            }

            return Page;
        }
    }
}
