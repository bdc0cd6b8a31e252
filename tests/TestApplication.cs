using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Valravia.PELNELIX.MVCExtensions.Tests
{
    /// <summary>
    /// The test application (Global.asax): registers the library as an application does, and signs
    /// in the user that the "User" header names; "dave:Auditor" is a principal that holds Auditor itself
    /// </summary>
    public class TestApplication : HttpApplication
    {
        protected void Application_Start()
        {
            IoCRegister.MVCResigster(new NInjectControllerFactory());
            IoCRegister.WebApiRegister(new NInjectHttpControllerActivator());
            IoCRegister.Register<IUserInfo, Users>();
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute("api", "api/{controller}/{action}"));
            RouteTable.Routes.MapRoute("mvc", "{controller}/{action}");
        }

        protected void Application_AuthenticateRequest()
        {
            string[] user = (Request.Headers["User"] ?? "").Split(':');
            if (user[0] != "")
            {
                Context.User = new GenericPrincipal(new GenericIdentity(user[0]), user.Skip(1).ToArray());
            }
        }

        private static readonly Lazy<Example.Server> server = new Lazy<Example.Server>(Example.Server.Start);

        /// <summary>
        /// Sends a GET through the test application, loaded once from this folder; returns "STATUS BODY"
        /// </summary>
        public static string Get(string user, string pathAndQuery)
        {
            return server.Value.Get(user, pathAndQuery);
        }
    }

    /// <summary>
    /// The test's user store: alice is Admin, bob Auditor, anyone else has no role
    /// </summary>
    public class Users : UserInfoBase
    {
        private static readonly Dictionary<string, string[]> roles = new Dictionary<string, string[]>
        {
            { "alice", new[] { "Admin" } },
            { "bob", new[] { "Auditor" } },
        };

        public override Dictionary<string, string> GetUserPreferenceByUserIdentify(string identify)
        {
            return new Dictionary<string, string> { { "theme", identify + "-theme" } };
        }

        public override ICollection<string> GetUserInRolesByUserIdentify(string identify)
        {
            return roles.ContainsKey(identify) ? roles[identify] : new string[0];
        }

        public override void Dispose()
        {
        }
    }

    /// <summary>
    /// MVC actions under each rule of PermissionAttribute
    /// </summary>
    public class HomeController : BaseController
    {
        public HomeController(IUserInfo userInfo)
        {
            UserInfo = userInfo;
        }

        public ActionResult Store()
        {
            return Content(UserInfo.GetType().Name);
        }

        [Permission(Roles = "Admin")]
        public ActionResult Details()
        {
            return Content(UserName + " " + ((IBase)UserInfo).UserIdentify + " " + string.Join(",", Roles) + " " + UserPreferences["theme"]);
        }

        [Permission(Roles = "Admin, Auditor", Users = "bob")]
        public ActionResult Bob()
        {
            return Content("bob");
        }

        [System.Web.Mvc.AllowAnonymous, Permission(Roles = "Admin")]
        public ActionResult Open()
        {
            return Content("open");
        }
    }

    /// <summary>
    /// A controller that is not a BaseController
    /// </summary>
    public class PlainController : Controller
    {
        [Permission]
        public ActionResult Index()
        {
            return Content("plain");
        }
    }

    /// <summary>
    /// Web API actions under each rule of PermissionAPIAttribute and PermissionAPIAttributeAPI
    /// </summary>
    public class ValuesController : BaseAPIController
    {
        public ValuesController(IUserInfo userInfo)
        {
            UserInfo = userInfo;
        }

        public string GetStore()
        {
            return UserInfo.GetType().Name;
        }

        [PermissionAPI(Roles = "Admin")]
        public string GetDetails()
        {
            Init();
            return UserName + " " + ((IBase)UserInfo).UserIdentify + " " + string.Join(",", Roles) + " " + UserPreferences["theme"];
        }

        [PermissionAPI(Roles = "Admin, Auditor", Users = "bob")]
        public string GetBob()
        {
            return "bob";
        }

        [System.Web.Http.AllowAnonymous, PermissionAPI(Roles = "Admin")]
        public string GetOpen()
        {
            return "open";
        }

        [PermissionAPIAttributeAPI(Roles = "Auditor")]
        public string GetAudit()
        {
            return "audit";
        }

        [PermissionAPIAttributeAPI(Roles = "Auditor", Users = "dave")]
        public string GetDaveAudit()
        {
            return "audit";
        }
    }

    /// <summary>
    /// A controller that is not a BaseAPIController
    /// </summary>
    public class PlainApiController : ApiController
    {
        [PermissionAPI]
        public string GetIndex()
        {
            return "plain";
        }
    }
}
