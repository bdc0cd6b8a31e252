/*
 * Authorizes Web API requests in order: an authenticated principal, then an optional user-name
 * list, then an optional role list checked against the roles the controller loads for the current
 * user. Any failed step returns false.
 */
using System;
using System.Linq;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// Custom PermissionAttribute for WebAPI. derived from "AuthorizeAttribute"
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class PermissionAPIAttribute : AuthorizeAttribute
    {

        private string[] _rolesSplit = new string[0];
        private string[] _usersSplit = new string[0];

        /// <summary>
        /// Authentication
        /// </summary>
        /// <param name="actionContext">HttpActionContext</param>        
        /// <returns></returns>
        protected override bool IsAuthorized(HttpActionContext actionContext)
        {
            if (actionContext == null)
            {
                throw new ArgumentNullException("actionContext");
            }

            // The principal is read from the current thread, not from the action context.
            var user = Thread.CurrentPrincipal;
            if (user == null || !user.Identity.IsAuthenticated)
            {
                return false;
            }

            _rolesSplit = PermissionAttribute.SplitString(Roles);
            _usersSplit = PermissionAttribute.SplitString(Users);

            // User names are compared without regard to case, and an empty Users list admits any
            // authenticated user.
            if (_usersSplit.Length > 0 && !_usersSplit.Contains(user.Identity.Name, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            IHttpController controller = actionContext.ControllerContext.Controller;
            var controlBase = controller as BaseAPIController;
            if (controlBase == null)
            {
                throw new InvalidOperationException("Controller must implement the BaseController");
            }

            // Fills Roles from the controller's UserInfo, which must be set and implement IBase
            // for the cast inside to succeed.
            controlBase.OnBeforeAuthorize();

            var baseRoles = controlBase.Roles;
            // The request passes when any listed role is loaded; for example, Roles "Admin,
            // Editor" passes for a user whose roles contain Editor.
            if (_rolesSplit.Length > 0 && !_rolesSplit.Any(o => baseRoles.Contains(o)))
            {
                return false;
            }

            return true;
        }
    }
}
