using System.Collections.Generic;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// Basic & User Information Class
    /// </summary>
    public abstract class UserInfoBase : Base, IUserInfo
    {

        /// <summary>
        /// Get User Preferences By UserIdentify
        /// </summary>
        /// <param name="identify">UserIdentify</param>
        /// <returns></returns>
        public abstract Dictionary<string, string> GetUserPreferenceByUserIdentify(string identify);


                
        /// <summary>
        /// Get User Roles By UserIdentify
        /// </summary>
        /// <param name="identify">UserIdentify</param>
        /// <returns></returns>
        public abstract ICollection<string> GetUserInRolesByUserIdentify(string identify);



        /// <summary>
        /// Dispose() Method
        /// </summary>
        public abstract override void Dispose();
    }
}
