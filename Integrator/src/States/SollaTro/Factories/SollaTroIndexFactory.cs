/*
 * Holds one SollaTroIndex in static state. By default it builds a new page on every call, and it
 * reuses the cached one only when newObject is false and a page already exists.
 */
namespace Integrator.States.SollaTro.Factories
{
    public static class SollaTroIndexFactory
    {
        private static SollaTroIndex IndexPage { get; set; }

        public static SollaTroIndex GetInstance(App app, bool newObject = true)
        {
            // With the default true, the left test is irrelevant. Passing false gives back the
            // cached page, and creates one only if none exists yet.
            if (IndexPage == null || newObject)

                IndexPage = new SollaTroIndex(app);


            return IndexPage;
        }
    }
}
