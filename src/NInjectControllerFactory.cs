using Ninject;
using Ninject.Modules;
using Ninject.Syntax;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;


namespace Valravia.PELNELIX.MVCExtensions
{

    /// <summary>
    /// NInject Controller Factory for MVC
    /// NInjectControllerFactory that is derived from DefaultControllerFactory
    /// </summary>
    public class NInjectControllerFactory : DefaultControllerFactory, IRegister
    {

        /// <summary>
        /// Kernel object
        /// </summary>
        public IKernel Kernel { get; private set; }



        /// <summary>
        ///  NInjectControllerFactory constructor
        /// </summary>
        public NInjectControllerFactory()
        {
            // Each factory owns its own kernel, so bindings must be registered on every factory,
            // which IoCRegister.Register does.
            Kernel = new StandardKernel();
        }



        /// <summary>
        /// Register
        /// </summary>
        /// <typeparam name="TFrom">InterFace</typeparam>
        /// <typeparam name="TTo">Concrete Implement</typeparam>
        public void Register<TFrom, TTo>() where TTo : TFrom
        {
            Kernel.Bind<TFrom>().To<TTo>();
        }



        /// <summary>
        /// <see cref="DefaultControllerFactory.GetControllerInstance"/>
        /// </summary>
        /// <param name="requestContext"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            if (controllerType == null)
            {
                // A null type means routing found no controller, so this answers 404 like
                // DefaultControllerFactory.
                throw new HttpException(404, "DefaultControllerFactory_NoControllerFound");
            }
            if (!typeof(IController).IsAssignableFrom(controllerType))
            {
                throw new ArgumentException("DefaultControllerFactory_TypeDoesNotSubclassControllerBase", "controllerType");
            }
            
            // TryGet returns null when the type cannot be resolved. MVC then fails with its own
            // error rather than a Ninject exception.
            return Kernel.TryGet(controllerType) as IController;
        }
    }
}
