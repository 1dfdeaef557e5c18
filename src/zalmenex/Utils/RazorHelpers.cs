using System.Web;
using System.Web.Mvc;

namespace zalmenex.Utils
{
    public static class RazorHelpers
    {
        public static bool IsDebug(this HtmlHelper htmlHelper)
        {
            #if DEBUG
            return true;
            #endif
            return false;
        }

        public static string OnOff(this HtmlHelper helper, bool param)
        {
          return param ? "On" : "Off";
        }

        public static string YesNo(this HtmlHelper helper, bool param)
        {
            return param ? "Yes" : "No";
        }

        public static string Enabled(this HtmlHelper helper, bool param)
        {
            return param ? "&nbsp;" : "Disabled";
        }

        //gets dynamic dropdown height in em
        public static HtmlString GetDropDownHeight(this HtmlHelper helper, int itemCount, int maxVisibleItems)
        {
            var heightInEm = ((itemCount > maxVisibleItems) ? maxVisibleItems : itemCount) * 2.1;
            return new HtmlString("height:" + heightInEm.ToString("0.00") + "em;");
        }

        public static string UrlCss(this HtmlHelper helper, string fileName)
        {
            return System.Web.Mvc.UrlHelper.GenerateContentUrl(AppContext.UrlCss(fileName), helper.ViewContext.HttpContext);
        }

        public static string UrlScripts(this HtmlHelper helper, string fileName)
        {
            return System.Web.Mvc.UrlHelper.GenerateContentUrl(AppContext.UrlScripts(fileName), helper.ViewContext.HttpContext);
        }

        public static string UrlImage(this HtmlHelper helper, string fileName)
        {
            return System.Web.Mvc.UrlHelper.GenerateContentUrl(AppContext.UrlImages(fileName), helper.ViewContext.HttpContext);
        }
    }
}
