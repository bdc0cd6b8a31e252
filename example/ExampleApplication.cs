using System.Collections.Generic;
using System.Security.Principal;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Valravia.PELNELIX.MVCExtensions.Example
{
    /// <summary>
    /// The application (Global.asax)
    /// </summary>
    public class ExampleApplication : HttpApplication
    {
        /// <summary>
        /// Registers the Ninject factories, the user store and the routes
        /// </summary>
        protected void Application_Start()
        {
            IoCRegister.MVCResigster(new NInjectControllerFactory());
            IoCRegister.WebApiRegister(new NInjectHttpControllerActivator());
            IoCRegister.Register<IUserInfo, UserStore>();
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute("api", "api/{controller}/{action}"));
            RouteTable.Routes.MapRoute("mvc", "{controller}/{action}");
        }

        /// <summary>
        /// Signs in the user that the web server names in the "User" header
        /// </summary>
        protected void Application_AuthenticateRequest()
        {
            string user = Request.Headers["User"];
            if (!string.IsNullOrEmpty(user))
            {
                Context.User = new GenericPrincipal(new GenericIdentity(user), new string[0]);
            }
        }
    }

    /// <summary>
    /// The application's users, held in memory
    /// </summary>
    public class UserStore : UserInfoBase
    {
        private static readonly Dictionary<string, string[]> roles = new Dictionary<string, string[]>
        {
            { "alice", new[] { "Admin" } },
            { "bob", new[] { "Auditor" } },
            { "carol", new string[0] },
        };

        private static readonly Dictionary<string, string> themes = new Dictionary<string, string>
        {
            { "alice", "dark" },
            { "bob", "light" },
            { "carol", "blue" },
        };

        /// <summary>
        /// <see cref="IUserInfo.GetUserPreferenceByUserIdentify"/>
        /// </summary>
        public override Dictionary<string, string> GetUserPreferenceByUserIdentify(string identify)
        {
            return new Dictionary<string, string> { { "theme", themes.ContainsKey(identify) ? themes[identify] : "plain" } };
        }

        /// <summary>
        /// <see cref="IUserInfo.GetUserInRolesByUserIdentify"/>
        /// </summary>
        public override ICollection<string> GetUserInRolesByUserIdentify(string identify)
        {
            return roles.ContainsKey(identify) ? roles[identify] : new string[0];
        }

        /// <summary>
        /// Nothing to release
        /// </summary>
        public override void Dispose()
        {
        }
    }

    /// <summary>
    /// MVC pages
    /// </summary>
    public class HomeController : BaseController
    {
        /// <summary>
        /// Takes the user store that IoCRegister bound
        /// </summary>
        public HomeController(IUserInfo userInfo)
        {
            UserInfo = userInfo;
        }

        /// <summary>
        /// Greets an Admin, answering from the cache after the first time
        /// </summary>
        [Permission(Roles = "Admin")]
        public ActionResult Index()
        {
            var cached = CacheHelper.TryGet<string>(typeof(HomeController), UserName);
            if (cached.Item1 == null)
            {
                return Content(cached.Item2 + " (from the cache)");
            }
            string answer = "Hello " + UserName + ", your theme is " + UserPreferences["theme"];
            CacheHelper.SetCache(cached.Item1, answer);
            return Content(answer);
        }

        /// <summary>
        /// Clears the cache; alice only
        /// </summary>
        [Permission(Users = "alice")]
        public ActionResult Clear()
        {
            CacheHelper.ClearCache();
            return Content("cache cleared");
        }

        /// <summary>
        /// Runs the "echo" command of Web.config with the query string's args
        /// </summary>
        public ActionResult Echo(string args)
        {
            return Content(CMD.Run("echo", args));
        }
    }

    /// <summary>
    /// Web API
    /// </summary>
    public class ProfileController : BaseAPIController
    {
        /// <summary>
        /// Takes the user store that IoCRegister bound
        /// </summary>
        public ProfileController(IUserInfo userInfo)
        {
            UserInfo = userInfo;
        }

        /// <summary>
        /// An Admin's name and preferences
        /// </summary>
        [PermissionAPI(Roles = "Admin")]
        public object GetMine()
        {
            Init();
            return new { UserName, UserPreferences };
        }

        /// <summary>
        /// For Auditors, by their principal or by the user store
        /// </summary>
        [PermissionAPIAttributeAPI(Roles = "Auditor")]
        public string GetAudit()
        {
            return "audit log opened by " + UserName;
        }
    }
}
