using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using OBRAZOServices;

namespace DataAPI
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// The server's log, written by every controller.
        /// </summary>
        public static MessLog messLog = new MessLog();

        /// <summary>
        /// The current request's Authorization header, null when there is none.
        /// </summary>
        public static string GetAuthorization()
        {
            return HttpContext.Current.Request.Headers["Authorization"];
        }

        /// <summary>
        /// Opens a statement on connStr; false with a null stmt when connStr is null.
        /// </summary>
        public static bool GetStmt(string connStr, out SqlStmt stmt)
        {
            stmt = connStr == null ? null : new SqlStmt(connStr);
            return stmt != null;
        }

        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }

        public static void AddBundles(BundleCollection bundles)
        {
           // Adds to the global BundleTable rather than the passed collection; the two are the
           // same only because Application_Start passes BundleTable.Bundles.
           BundleTable.Bundles.RegisterTemplateBundles();
            EpicMvcHelper.AddBundles(bundles);
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // Must precede the other routes so .axd handler requests are not taken by the
            // catch-all controller patterns.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // Web API routes precede EpicMvcHelper's, whose {controller}/{type}/{name}/{id} would
            // take api/ paths. A time of day can't stand in a path, so the date route's values may
            // also come from the query string.
            routes.MapHttpRoute("ById", "api/{controller}/{startId}/{maxRows}",
                new { maxRows = RouteParameter.Optional }, new { startId = @"\d+", maxRows = @"\d*" });
            routes.MapHttpRoute("ByDateRangeDevId", "api/{controller}/{devId}/{startDate}/{endDate}",
                new { devId = RouteParameter.Optional, startDate = RouteParameter.Optional, endDate = RouteParameter.Optional });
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
