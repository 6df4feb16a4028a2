/*
 * Holds the names of three stored procedures and, for each MVC route, a route name, URL pattern,
 * default controller and default action that EpicMvcHelper.RegisterRoutes reads. The fields are
 * public, static and writable. MapRoute copies their values when the routes are registered, so a
 * change made after Application_Start does not alter routing.
 */
using System;
using System.Web;

namespace DataAPI {
    public static class EpicCmsConstants {
        /// <summary>
        /// Stored procedure names; no route refers to them.
        /// </summary>
        public static string GetTableDataProc = "sp_getContentFromTable";
        public static string GetDataHeaderProc = "sp_getContentHeaderByName";
        public static string GetDataByIdProc = "sp_getContentById";

        /// <summary>
        /// RunMethod: a path such as m/save reaches Data.RunMethod with method = save.
        /// </summary>
        public static string RunMethodRoute = "RunMethod";
        public static string RunMethodUrl = "m/{method}";
        public static string RunMethodController = "Data";
        public static string RunMethodAction = "RunMethod";

        public static string GetDataRoute = "GetData";
        /// <summary>
        /// RegisterRoutes makes id optional, so both d/news and d/news/7 reach Data.GetData with
        /// dataname = news.
        /// </summary>
        public static string GetDataUrl = "d/{dataname}/{id}";
        public static string GetDataController = "Data";
        public static string GetDataAction = "GetData";

        public static string GetDataByIdRoute = "GetDataById";
        public static string GetDataByIdUrl = "id/{id}";
        public static string GetDataByIdController = "Data";
        public static string GetDataByIdAction = "GetDataById";

        public static string GetDataHeaderRoute = "GetDataHeader";
        public static string GetDataHeaderUrl = "h/{dataname}";
        public static string GetDataHeaderController = "Data";
        public static string GetDataHeaderAction = "GetDataHeader";

        public static string GetAliasDataRoute = "GetAliasData";
        public static string GetAliasDataUrl = "v/{alias}";
        public static string GetAliasDataController = "Data";
        public static string GetAliasDataAction = "GetAliasData";

        public static string CreateRoute = "Create";
        /// <summary>
        /// Served by the Edit controller, not Data; RegisterRoutes makes type, name and id
        /// optional, so the bare path Create also matches.
        /// </summary>
        public static string CreateUrl = "Create/{type}/{name}/{id}";
        public static string CreateController = "Edit";
        public static string CreateAction = "Create";

        public static string ControllerRoute = "Controller";
        public static string ControllerUrl = "{controller}/{type}/{name}/{id}";
        public static string ControllerController = "Data";
        public static string ControllerAction = "Index";

        public static string DefaultRoute = "Default";
        public static string DefaultUrl = "{controller}/{action}";
        public static string DefaultController = "Data";
        public static string DefaultAction = "Index";

    }

}
