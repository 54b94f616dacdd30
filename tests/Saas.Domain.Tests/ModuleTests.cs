/*
 * Boots one host, signs a user in, and checks that both session interfaces resolve to their
 * concrete classes and read the user id, tenant id and display name from the signed-in claims.
 */
using Saas.Runtime.Session;
using Xunit;

namespace Saas.Domain.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void Module_boots_and_its_sessions_read_the_signed_in_claims()
        {
            using var host = new TestHost();
            TestHost.SignIn("7", "3", "张三");

            var work = host.Resolve<IMgWorkSession>();
            var saas = host.Resolve<IMgSaasSession>();

            Assert.IsType<MgWorkSession>(work);
            Assert.IsType<MgSaasSession>(saas);
            foreach (var session in new ISaasSession[] { work, saas })
            {
                Assert.Equal(7, session.UserId);
                Assert.Equal(3, session.TenantId);
                Assert.Equal("张三", session.UserChName);
            }
        }
    }
}
