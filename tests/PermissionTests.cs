/*
 * Sends requests through TestApplication to test the MVC Permission attribute and the Web API
 * PermissionAPI attributes. It checks denial by role and by user, that AllowAnonymous passes, and
 * the 500 for a controller without the base class. It also checks what the base controllers load.
 * An empty user means signed out, and "name:Role" gives the principal that role itself.
 */
using Xunit;

namespace Valravia.PELNELIX.MVCExtensions.Tests
{
    public class PermissionTests
    {
        /// <summary>
        /// The whole response that the API attributes return on denial.
        /// </summary>
        private const string Denied = "401 {\"Message\":\"Authorization has been denied for this request.\"}";

        [Fact]
        public void Permission_denies_users_outside_its_roles_and_users()
        {
            Assert.StartsWith("401", TestApplication.Get("", "/Plain/Index"));
            Assert.StartsWith("401", TestApplication.Get("carol", "/Home/Details"));
            // /Home/Bob lists both roles and users. Admin alice is denied and Auditor bob passes,
            // so the user list must match too.
            Assert.StartsWith("401", TestApplication.Get("alice", "/Home/Bob"));
            Assert.Equal("200 bob", TestApplication.Get("bob", "/Home/Bob"));
        }

        [Fact]
        public void Permission_passes_AllowAnonymous_and_needs_a_BaseController()
        {
            Assert.Equal("200 open", TestApplication.Get("", "/Home/Open"));
            string plain = TestApplication.Get("alice", "/Plain/Index");
            Assert.StartsWith("500", plain);
            Assert.Contains("Controller must implement the BaseController", plain);
        }

        [Fact]
        public void PermissionAPI_denies_users_outside_its_roles_and_users()
        {
            Assert.Equal(Denied, TestApplication.Get("", "/api/PlainApi/GetIndex"));
            Assert.Equal(Denied, TestApplication.Get("carol", "/api/Values/GetDetails"));
            Assert.Equal(Denied, TestApplication.Get("alice", "/api/Values/GetBob"));
            Assert.Equal("200 \"bob\"", TestApplication.Get("bob", "/api/Values/GetBob"));
        }

        [Fact]
        public void PermissionAPI_passes_AllowAnonymous_and_needs_a_BaseAPIController()
        {
            Assert.Equal("200 \"open\"", TestApplication.Get("", "/api/Values/GetOpen"));
            string plain = TestApplication.Get("alice", "/api/PlainApi/GetIndex");
            Assert.StartsWith("500", plain);
            Assert.Contains("Controller must implement the BaseController", plain);
        }

        [Fact]
        public void PermissionAPIAttributeAPI_adds_the_roles_of_the_user_store()
        {
            // bob gets Auditor from the user store, carol has no role, and dave's principal holds
            // Auditor itself.
            Assert.Equal("200 \"audit\"", TestApplication.Get("bob", "/api/Values/GetAudit"));
            Assert.Equal(Denied, TestApplication.Get("carol", "/api/Values/GetAudit"));
            Assert.Equal("200 \"audit\"", TestApplication.Get("dave:Auditor", "/api/Values/GetAudit"));
            // GetDaveAudit names only dave, so bob is denied even though he has the role.
            Assert.Equal(Denied, TestApplication.Get("bob", "/api/Values/GetDaveAudit"));
        }

        [Fact]
        public void Base_controllers_load_the_user_details()
        {
            // UserName, UserIdentify, the roles joined by commas, and the theme from Users; the
            // API action calls Init() first.
            Assert.Equal("200 alice alice Admin alice-theme", TestApplication.Get("alice", "/Home/Details"));
            Assert.Equal("200 \"alice alice Admin alice-theme\"", TestApplication.Get("alice", "/api/Values/GetDetails"));
        }
    }
}
