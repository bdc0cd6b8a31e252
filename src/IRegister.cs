using System.Web.Mvc;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// Register interface
    /// </summary>
    public interface IRegister
    {

        /// <summary>
        /// register
        /// </summary>
        /// <typeparam name="TFrom">interface</typeparam>
        /// <typeparam name="TTo">concrete implement</typeparam>
        void Register<TFrom, TTo>() where TTo : TFrom;
    }
}
