using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;

namespace DataApi
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }

        public static void AddBundles(BundleCollection Bundles)
        {
           // Adds to the global BundleTable rather than the passed collection; the two are the
           // same only because Application_Start passes BundleTable.Bundles.
           BundleTable.Bundles.RegisterTemplateBundles();
            EpicMvcHelper.AddBundles(Bundles);
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Must precede the other routes so .axd handler requests are not taken by the
            // catch-all controller patterns.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            EpicMvcHelper.RegisterRoutes(routes);
        }
       

        protected void Application_Start()
        {
            // Areas register first, so their routes are matched before the application routes
            // added below.
            AreaRegistration.RegisterAllAreas();
            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
            AddBundles(BundleTable.Bundles);
        }
    }
}
