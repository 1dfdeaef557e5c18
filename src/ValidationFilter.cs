/*
 * MVC action filter that runs the license check before each action and throws with its message if
 * validation fails, so the action never executes.
 */
using System;
using System.Web.Mvc;

internal sealed class ValidationFilter : ActionFilterAttribute, IActionFilter
{
    public ValidationFilter()
    {
    }

    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
        string errorValue;
        if (!LicenseManager.GetInstance().TryValidate(out errorValue))
        {
            throw new Exception(errorValue);
        }
    }
}
