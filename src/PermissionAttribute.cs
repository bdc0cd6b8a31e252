/*
 * Authorizes MVC actions, skipping those marked AllowAnonymous on the action or its controller.
 * Otherwise it requires an authenticated user, a name in the optional Users list, and at least one
 * of the optional Roles among those the controller loads for that user. On success it limits proxy
 * caching and registers an output-cache check; on failure it passes the request to the
 * unauthorized handler. SplitString turns the comma-separated Users and Roles into trimmed arrays
 * and is also used by the Web API attribute.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// Custom PermissionAttribute for MVC derived from "AuthorizeAttribute"
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class PermissionAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// Recomputed from Roles and Users at every check, so these empty starting values only last
        /// until the first request.
        /// </summary>
        private string[] _rolesSplit = new string[0];
        private string[] _usersSplit = new string[0];


        /// <summary>
        /// Rewrite OnAuthorization Method for custom conditions
        /// </summary>
        /// <param name="filterContext">AuthorizationContext</param>
        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext == null)
            {
                throw new ArgumentNullException("filterContext");
            }
            if (OutputCacheAttribute.IsChildActionCacheActive(filterContext))
            {
                throw new InvalidOperationException("AuthorizeAttribute_CannotUseWithinChildActionCache");
            }


            // AllowAnonymous counts when it is found, including by inheritance, on either the
            // action or its controller.
            bool skipAuthorization = filterContext.ActionDescriptor.IsDefined(typeof(AllowAnonymousAttribute), true)
                || filterContext.ActionDescriptor.ControllerDescriptor.IsDefined(typeof(AllowAnonymousAttribute), true);

            if (skipAuthorization)
            {
                return;
            }

            if (AuthorizeCore(filterContext))
            {
                //No caching is enabled
                //The Reason is:
                //In case the account is deleted or the role issue changes and the cache MaxAge has no meaning
                HttpCachePolicyBase cachePolicy = filterContext.HttpContext.Response.Cache;
                // A zero proxy max age keeps shared caches from serving the page. The callback
                // lets ASP.NET re-check a cached copy through OnCacheAuthorization before serving
                // it.
                cachePolicy.SetProxyMaxAge(TimeSpan.Zero);
                cachePolicy.AddValidationCallback(CacheValidateHandler, null /* data */);
            }
            else
            {
                //Authentication failured
                HandleUnauthorizedRequest(filterContext);
            }
        }

        /// <summary>
        /// CacheValidateHandler()
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        /// <param name="validationStatus"></param>
        private void CacheValidateHandler(HttpContext context, object data, ref HttpValidationStatus validationStatus)
        {
            // The status returned by OnCacheAuthorization decides whether the cached response is
            // served, skipped for this request or treated as invalid.
            validationStatus = OnCacheAuthorization(new HttpContextWrapper(context));
        }

        /// <summary>
        /// Authentication
        /// </summary>
        /// <param name="filterContext">AuthorizationContext</param>        
        /// <returns></returns>
        private bool AuthorizeCore(AuthorizationContext filterContext)
        {
            HttpContextBase httpContext = filterContext.HttpContext;

            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }

            _rolesSplit = SplitString(Roles);
            _usersSplit = SplitString(Users);

            var user = httpContext.User;
            if (!user.Identity.IsAuthenticated)
            {
                return false;
            }

            if (_usersSplit.Length > 0 && !_usersSplit.Contains(user.Identity.Name, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            ControllerBase baseControl = filterContext.Controller;
            var controlBase = baseControl as BaseController;
            if (controlBase == null)
            {
                throw new InvalidOperationException("Controller must implement the BaseController");
            }

            // Sets the user identity on UserInfo and fills Roles, so UserInfo must already be set,
            // for example by the container, and must implement IBase.
            controlBase.OnBeforeAuthorize();

            var baseRoles = controlBase.Roles;
            // Role names are matched by the loaded collection's Contains, so case sensitivity
            // follows that collection. An empty Roles list skips this check.
            if (_rolesSplit.Length > 0 && !_rolesSplit.Any(o => baseRoles.Contains(o)))
            {
                return false;
            }

            return true;
        }

        private static readonly string[] _emptyArray = new string[0];
        /// <summary>
        /// For example, " Admin, ,Editor " gives ["Admin", "Editor"], while null or empty input
        /// returns one shared empty array.
        /// </summary>
        internal static string[] SplitString(string original)
        {
            if (String.IsNullOrEmpty(original))
            {
                return _emptyArray;
            }

            var split = from piece in original.Split(',')
                        let trimmed = piece.Trim()
                        where !String.IsNullOrEmpty(trimmed)
                        select trimmed;
            return split.ToArray();
        }
    }

}
