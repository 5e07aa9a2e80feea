/*
 * GetInstance defaults newObject to true, so by default it builds a new GarmeBex_Index on every
 * call; passing false reuses the cached page once one exists.
 */
namespace Integrator.States.GarmeBexTheme.Factories
{
    public static class GarmeBex_IndexFactory
    {
        private static GarmeBex_Index Page { get; set; }
        public static GarmeBex_Index GetInstance(App app, bool newObject = true)
        {
            if (Page == null || newObject)
                Page = new GarmeBex_Index(app);         
            return Page;
        }
    }
}
