/*
 * Web API authorization filter that falls back, when standard checks fail, to matching the
 * attribute's Roles against roles held by a BaseAPIController. The controller's OnBeforeAuthorize
 * runs before its Roles are read.
 */
using System;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace Valravia.PELNELIX.MVCExtensions
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class PermissionAPIAttributeAPI : AuthorizeAttribute
    {
        protected override bool IsAuthorized(HttpActionContext actionContext)
        {
            // Any request standard authorization accepts passes here. Otherwise only a signed-in user
            // whom Users names (when set) may pass on the roles from the user store.
            if (base.IsAuthorized(actionContext)) { return true; }
            var controller = actionContext.ControllerContext.Controller;
            var basecontroller = controller as BaseAPIController;
            // A wrong controller type throws instead of just denying access.
            if (basecontroller == null) { throw new InvalidOperationException("Controller must implement the BaseController"); }
            var user = actionContext.ControllerContext.RequestContext.Principal;
            if (user == null || !user.Identity.IsAuthenticated) { return false; }
            var users = PermissionAttribute.SplitString(Users);
            // Names match case-insensitively, and an empty Users list admits any signed-in user.
            if (users.Length > 0 && !users.Contains(user.Identity.Name, StringComparer.OrdinalIgnoreCase)) { return false; }
            basecontroller.OnBeforeAuthorize();
            var userroles = basecontroller.Roles;
            var roles = PermissionAttribute.SplitString(Roles);

            // Either role list being empty denies access; otherwise one shared role is enough, so
            // if Roles splits into Admin and Editor and the user holds Editor, access is granted.
            if (userroles == null || userroles.Count == 0 || string.IsNullOrEmpty(Roles) || roles.Length == 0 || !roles.Any(o => userroles.Contains(o)))
                return false;
            return true;
        }
    }
}
