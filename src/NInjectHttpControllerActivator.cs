using Ninject;
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace Valravia.PELNELIX.MVCExtensions
{

    /// <summary>
    /// NInject Controller Factory For WebAPI
    /// NInjectControllerFactory derived from IHttpControllerActivator
    /// </summary>
    public class NInjectHttpControllerActivator : IHttpControllerActivator, IRegister
    {

        /// <summary>
        /// Kernel object
        /// </summary>
        public IKernel Kernel { get; private set; }



        /// <summary>
        /// NInjectHttpControllerActivator constructor
        /// </summary>
        public NInjectHttpControllerActivator()
        {
            // This kernel is separate from the MVC factory's kernel, so a binding made in one is
            // not seen by the other.
            Kernel = new StandardKernel();
        }


        /// <summary>
        /// Register
        /// </summary>
        /// <typeparam name="TFrom">Interface</typeparam>
        /// <typeparam name="TTo">Concrete Implement</typeparam>
        public void Register<TFrom, TTo>() where TTo : TFrom
        {
            Kernel.Bind<TFrom>().To<TTo>();
        }


        /// <summary>
        /// <see cref="IHttpControllerActivator.Create"/>
        /// </summary>
        /// <param name="request"></param>
        /// <param name="controllerDescriptor"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, Type controllerType)
        {
            if (controllerType == null)
            {
                throw new HttpException(404, "DefaultControllerFactory_NoControllerFound");
            }
            if (!typeof(IHttpController).IsAssignableFrom(controllerType))
            {
                throw new ArgumentException("DefaultControllerFactory_TypeDoesNotSubclassControllerBase", "controllerType");
            }

            // A null here, when resolution fails, leaves Web API to report that no controller
            // could be created.
            return Kernel.TryGet(controllerType) as IHttpController;
        }
    }
}
