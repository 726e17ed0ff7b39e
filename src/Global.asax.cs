/*
 * Runs once at startup: installs a global PDFsharp font resolver and maps one route, so "/"
 * reaches Home.Index and the id may be left out.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PdfSharp.Fonts;

namespace NorviTia
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
