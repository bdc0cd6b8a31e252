using System.Collections.Generic;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// interface for user information
    /// </summary>
    public interface IUserInfo
    {

        /// <summary>
        /// get user preferences by UserIdentify
        /// </summary>
        /// <param name="identify">unique identification</param>
        /// <returns></returns>
        Dictionary<string, string> GetUserPreferenceByUserIdentify(string identify);


        /// <summary>
        ///  get user roles by UserIdentify
        /// </summary>
        /// <param name="identify">unique identification</param>
        /// <returns></returns>
        ICollection<string> GetUserInRolesByUserIdentify(string identify);
    }
}
