/*
 * Tests CMD.Run, which runs a command named by an appSettings key and returns its output. All
 * calls go through one Apart object, created in a second AppDomain that reuses this domain's
 * setup, so App.config still applies after other tests have used HttpRuntime.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Valravia.PELNELIX.MVCExtensions.Tests
{
    public class CMDTests
    {
        /// <summary>
        /// Runs CMD in an AppDomain of its own, with App.config: under Mono, the first use of
        /// HttpRuntime (as in the CacheHelper tests) swaps a domain's configuration for ASP.NET's
        /// </summary>
        public class Apart : MarshalByRefObject
        {
            public string Run(string command, string paramss, int milliseconds = 0)
            {
                return CMD.Run(command, paramss, milliseconds);
            }
        }

        /// <summary>
        /// Static, so the three tests share one domain. Each call crosses into it by remoting.
        /// </summary>
        private static readonly Apart apart = (Apart)AppDomain.CreateDomain("CMD", null, AppDomain.CurrentDomain.SetupInformation)
            .CreateInstanceAndUnwrap(typeof(Apart).Assembly.FullName, typeof(Apart).FullName);

        [Fact]
        public void Run_returns_what_the_configured_program_wrote()
        {
            // The newline is kept because echo writes one and Run returns its output unchanged.
            Assert.Equal("hello world\n", apart.Run("echo", "hello world"));
        }

        [Fact]
        public void Run_ends_the_program_at_the_timeout_and_keeps_its_output()
        {
            var clock = Stopwatch.StartNew();
            // The shell prints "early", then exec turns it into a 30-second sleep; the 500 ms
            // timeout must end it without losing what was already written.
            Assert.Equal("early\n", apart.Run("sh", "-c \"echo early; exec sleep 30\"", 500));
            // Ten seconds is well under the sleep, so this fails only if Run waited for the
            // program.
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), clock.Elapsed.ToString());
        }

        [Fact]
        public void Run_refuses_a_key_missing_from_appSettings()
        {
            var error = Assert.Throws<Exception>(() => apart.Run("missing", ""));
            Assert.Equal("please insert the missing command in the AppSetting of the config", error.Message);
        }
    }
}
