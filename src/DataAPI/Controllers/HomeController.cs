/*
 * Serves the home page by returning the MVC view that matches the Index action.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace DataAPI.Controllers
{
    public class HomeController : Controller
    {
        // GET: /Home/
        public ActionResult Index()
        {
            return View();
        }
    }
}
