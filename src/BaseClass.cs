using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Mvc;
using System.Web.Routing;
using Ninject;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// Base Class for custom components
    /// </summary>
    public abstract class Base : IBase
    {
        private string _userIdentify;


        /// <summary>
        /// UserIdentify
        /// </summary>
        public string UserIdentify
        {
            get { return _userIdentify; }
            set { _userIdentify = value; }
        }



        /// <summary>
        /// Dispose Method
        /// </summary>
        public abstract void Dispose();
    }

    /// <summary>
    /// Custom BaseController is derived from "Controller" and provides custom methods and properties
    /// </summary>
    public class BaseController : Controller
    {

        /// <summary>
        /// Preference dictionary collection
        /// </summary>
        public Dictionary<string, string> UserPreferences { get; private set; }


        /// <summary>
        /// Role string collection 
        /// </summary>
        public System.Collections.Generic.ICollection<string> Roles
        {
            get;
            private set;
        }


        /// <summary>
        /// Get UserName
        /// </summary>
        public string UserName
        {
            get
            {
                return User.Identity.Name;
            }
        }


        /// <summary>
        /// User Information
        /// </summary>
        public virtual IUserInfo UserInfo { get; set; }


        /// <summary>
        /// Custom Authentication Event For MVC
        /// </summary>
        internal void OnBeforeAuthorize()
        {

            ((IBase)UserInfo).UserIdentify = UserName;
            // Roles is loaded here, before the role check in PermissionAttribute, not in
            // OnActionExecuting. Authorization filters run before action filters, so the check
            // needs this call first. The cast assumes UserInfo also implements IBase, as
            // UserInfoBase does; any other IUserInfo throws InvalidCastException.
            Roles = UserInfo.GetUserInRolesByUserIdentify(UserName);
        }



        /// <summary>
        /// <see cref="Controller.OnActionExecuting"/>
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {

            // Preferences load per action after authorization has passed. UserInfo must be set by
            // then, or this throws NullReferenceException.
            UserPreferences = UserInfo.GetUserPreferenceByUserIdentify(UserName);
            base.OnActionExecuting(filterContext);
        }

    }

    /// <summary>
    /// Custom BaseAPIController is derived from "ApiController" and provides custom methods and properties
    /// </summary>
    public class BaseAPIController : ApiController
    {

        /// <summary>
        /// Preference dictionary collection
        /// </summary>
        public Dictionary<string, string> UserPreferences { get; private set; }


        /// <summary>
        /// Role string collection
        /// </summary>
        public System.Collections.Generic.ICollection<string> Roles
        {
            get;
            private set;
        }


        /// <summary>
        /// Get UserName
        /// </summary>
        public string UserName
        {
            get
            {
                return User.Identity.Name;
            }
        }


        /// <summary>
        /// User Information
        /// </summary>
        public virtual IUserInfo UserInfo { get; set; }



        /// <summary>
        /// Custom Authentication Event For WEbAPI
        /// </summary>
        internal void OnBeforeAuthorize()
        {


            ((IBase)UserInfo).UserIdentify = UserName;
            // The Web API attribute calls this during IsAuthorized so Roles is filled before it is
            // compared. UserInfo must implement IBase for the cast above to succeed.
            Roles = UserInfo.GetUserInRolesByUserIdentify(UserName);

        }



        /// <summary>
        /// initial UserPreferences Property
        /// </summary>
        protected void Init()
        {
            // ApiController has no OnActionExecuting hook, so derived controllers must call Init
            // themselves before reading UserPreferences; until then it stays null.
            UserPreferences = UserInfo.GetUserPreferenceByUserIdentify(UserName);
        }
    }
}
