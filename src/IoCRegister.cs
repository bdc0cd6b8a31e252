/*
 * Keeps one registration container per framework and installs it as the MVC controller factory or
 * the Web API controller activator. Each type binding is then forwarded to every container stored
 * so far, so bindings registered before a container is stored never reach it.
 */
using Ninject;
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Mvc;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// IoCRegister
    /// </summary>
    public static class IoCRegister
    {

        /// <summary>
        /// registered containers
        /// </summary>
        private static Dictionary<string, IRegister> registers = new Dictionary<string, IRegister>();


        /// <summary>
        /// WebApiRegister
        /// </summary>
        /// <param name="activator"></param>
        public static void WebApiRegister(IHttpControllerActivator activator)
        {
            // The activator must also implement IRegister, or this cast throws before it is
            // installed. A second call replaces the stored entry.
            registers["webapi"] = (IRegister)activator;
            GlobalConfiguration.Configuration.Services.Replace(typeof(IHttpControllerActivator), activator);
        }


        /// <summary>
        /// MVCResigster
        /// </summary>
        /// <param name="factory"></param>
        public static void MVCResigster(IControllerFactory factory)
        {
            registers["mvc"] = (IRegister)factory;
            ControllerBuilder.Current.SetControllerFactory(factory);
        }


        /// <summary>
        /// Register
        /// </summary>
        /// <typeparam name="TFrom">Interface</typeparam>
        /// <typeparam name="TTo">Concrete Implement</typeparam>
        public static void Register<TFrom, TTo>() where TTo : TFrom
        {
            // With no container stored yet, this loop does nothing.
            foreach(IRegister register in registers.Values)
            {
                register.Register<TFrom, TTo>();
            }
        }
    }
}
