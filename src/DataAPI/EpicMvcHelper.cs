/*
 * Configures MVC routing and script bundling from the values in EpicCmsConstants.
 * WebApiApplication calls RegisterRoutes after mapping its api/ routes, and calls AddBundles after
 * the template bundles. Routes are tried in the order they are added and the first match wins, so
 * the routes that start with a literal segment come before the {controller} patterns.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Optimization;

namespace DataAPI
{
    public static class EpicMvcHelper
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.MapRoute(

                EpicCmsConstants.RunMethodRoute,
                EpicCmsConstants.RunMethodUrl,
                new { controller = EpicCmsConstants.RunMethodController, action = EpicCmsConstants.RunMethodAction }
            );

            routes.MapRoute(

                EpicCmsConstants.GetDataByIdRoute,
                EpicCmsConstants.GetDataByIdUrl,
                new { controller = EpicCmsConstants.GetDataByIdController, action = EpicCmsConstants.GetDataByIdAction }
            );

            routes.MapRoute(

                    EpicCmsConstants.GetDataRoute,
                    EpicCmsConstants.GetDataUrl,
                    new { controller = EpicCmsConstants.GetDataController, action = EpicCmsConstants.GetDataAction, id = UrlParameter.Optional }
            );

            routes.MapRoute(

                EpicCmsConstants.GetDataHeaderRoute,
                EpicCmsConstants.GetDataHeaderUrl,
                new { controller = EpicCmsConstants.GetDataHeaderController, action = EpicCmsConstants.GetDataHeaderAction, id = UrlParameter.Optional }
            );

            routes.MapRoute(

                EpicCmsConstants.GetAliasDataRoute,
                EpicCmsConstants.GetAliasDataUrl,
                new { controller = EpicCmsConstants.GetAliasDataController, action = EpicCmsConstants.GetAliasDataAction, id = UrlParameter.Optional }
            );

            // Added before the Controller route, which would otherwise match Create/x/y/z with
            // controller = Create.
            routes.MapRoute(

                EpicCmsConstants.CreateRoute,
                EpicCmsConstants.CreateUrl,
                new { controller = EpicCmsConstants.CreateController, action = EpicCmsConstants.CreateAction, type = UrlParameter.Optional, name = UrlParameter.Optional, id = UrlParameter.Optional }
            );

            // The controller comes from the path, so no controller default is set. Type has no
            // default and is therefore required, so any two- to four-segment path not taken above,
            // such as Edit/Save, lands here as controller Edit, type Save, action Index.
            routes.MapRoute(

               EpicCmsConstants.ControllerRoute,
               EpicCmsConstants.ControllerUrl,
               new { action = EpicCmsConstants.DefaultAction, name = UrlParameter.Optional, id = UrlParameter.Optional }
            );

            // Only paths of zero or one segment get this far: an empty path gives Data.Index, and
            // Edit gives Edit.Index.
            routes.MapRoute(
                EpicCmsConstants.DefaultRoute,
                EpicCmsConstants.DefaultUrl,
                new { controller = EpicCmsConstants.DefaultController, action = EpicCmsConstants.DefaultAction, type = UrlParameter.Optional, name = UrlParameter.Optional, id = UrlParameter.Optional }
            );
        }

        public static void AddBundles(BundleCollection bundles)
        {
            // NoTransform applies no change to the content; the files are concatenated in the
            // order added, so jQuery comes before the files listed after it.
            var epicCms = new Bundle("~/Scripts/EpicCms", new NoTransform());
            epicCms.AddFile("~/Scripts/jquery-1.7.2.min.js", true);
            epicCms.AddFile("~/Scripts/jquery.resize.js", true);
            epicCms.AddFile("~/Scripts/jquery.mousewheel.min.js", true);
            epicCms.AddFile("~/Scripts/DataManager.js", true);
            epicCms.AddFile("~/Scripts/jquery.grid.js", true);
            epicCms.AddFile("~/Scripts/jquery.grideditor.js", true);
          
            bundles.Add(epicCms);
        }

        /// <summary>
        /// Adds no filters; WebApiApplication registers its own HandleErrorAttribute and does not
        /// call this method.
        /// </summary>
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
        }


    }

}
