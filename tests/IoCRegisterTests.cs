/*
 * Checks that the Ninject factories registered in TestApplication build MVC and Web API
 * controllers with the bound IUserInfo (Users). It also checks that they refuse a missing or
 * non-controller type.
 */
using System;
using System.Web;
using Xunit;

namespace Valravia.PELNELIX.MVCExtensions.Tests
{
    public class IoCRegisterTests
    {
        [Fact]
        public void Mvc_controller_gets_the_registered_user_store_from_ninject()
        {
            Assert.Equal("200 Users", TestApplication.Get("carol", "/Home/Store"));
        }

        [Fact]
        public void WebApi_controller_gets_the_registered_user_store_from_ninject()
        {
            Assert.Equal("200 \"Users\"", TestApplication.Get("carol", "/api/Values/GetStore"));
        }

        [Fact]
        public void Missing_or_wrong_controller_types_are_refused()
        {
            // Routing to an unknown controller ends as a 404.
            Assert.StartsWith("404 ", TestApplication.Get("carol", "/Missing/Index"));

            var activator = new NInjectHttpControllerActivator();
            // A null controller type gives an HttpException with code 404.
            Assert.Equal(404, Assert.Throws<HttpException>(() => activator.Create(null, null, null)).GetHttpCode());
            // A type that is not a controller gives an ArgumentException.
            Assert.Throws<ArgumentException>(() => activator.Create(null, null, typeof(string)));
        }
    }
}
