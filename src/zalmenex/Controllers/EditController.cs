/*
 * Reads, sets and clears a description through a DataSource built from the controller's Dal. The
 * GET action reads only when LicenseManager.QualifysAsRequestedObject returns true; otherwise the
 * description stays null. The objectName from that check is always sent as the second value of the
 * JSON pair. The POST actions return an empty string on success and a prefixed exception message
 * on failure, and skip the work when Create returns null.
 */
namespace zalmenex.Controllers
{
    using zalmenex.Models.DataAccessLayer;
    using zalmenex.Utils;
    using System;
    using System.Web;
    using System.Web.Mvc;

    public class EditController : BaseController
    {
        [HttpGet]
        public JsonResult ExtendedProperty()
        {
            string objectName;
            string description = null;
            if (LicenseManager.GetInstance().QualifysAsRequestedObject(out objectName))
            {
                DataSource dal = DataSource.Create(Dal);
                Response.Cache.SetCacheability(HttpCacheability.NoCache);
                // No-cache is set only on this path, where a live value is returned.
                description = dal.Get();
            }
            var dto = new ValueOrError<string, string>(description, objectName);

            return Json(dto, StringTable.gm(-427196387), System.Text.Encoding.UTF8, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public string ExtendedProperty(string descriptionText)
        {
            try
            {
                DataSource dal = DataSource.Create(Dal);
                if (dal != null)
                {
                    dal.Set(descriptionText);
                }

                // An empty string signals success to the caller; any other text is an error
                // message.
                return string.Empty;
            }
            catch (Exception ex)
            {
                return StringTable.gm(-427194394) + ex.Message;
            }
        }

        [HttpPost]
        public string DeleteExtendedProperty()
        {
            try
            {
                DataSource dal = DataSource.Create(Dal);
                if (dal != null)
                {
                    // Reset is the deletion counterpart of Set, guarded by the same null check.
                    dal.Reset();
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                return StringTable.gm(-427194432) + ex.Message;
            }
        }
    }
}
