/*
 * Checks how the sessions derive user, tenant, name and impersonator values from the current
 * principal's claims, along with the per-tenant work configuration, bill info and serial numbers.
 * Both sessions are resolved once in the constructor, and the tests then change the principal
 * between reads. The results follow the new claims each time, so the sessions must read the claims
 * on every access. A final test approves through a service created without the container.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Abp.Configuration.Startup;
using Abp.Domain.Repositories;
using Abp.ObjectMapping;
using Abp.Runtime.Security;
using Saas.Runtime.Session;
using Saas.Share;
using Xunit;

namespace Saas.Domain.Tests
{
    public class SessionTests : IDisposable
    {
        private readonly TestHost _host = new TestHost();
        private readonly IMgSaasSession _session;
        private readonly IMgWorkSession _work;

        public SessionTests()
        {
            _session = _host.Resolve<IMgSaasSession>();
            _work = _host.Resolve<IMgWorkSession>();
        }

        public void Dispose() => _host.Dispose();

        [Fact]
        public void UserId_comes_from_the_claim_and_a_malformed_one_gives_null()
        {
            TestHost.SignIn("7", "3");
            Assert.Equal(7, _session.UserId);

            // A value that does not parse as a number gives null rather than an exception.
            TestHost.SignIn("seven", "3");
            Assert.Null(_session.UserId);
        }

        [Fact]
        public void TenantId_comes_from_the_claim_an_override_or_for_anonymous_users_the_resolver()
        {
            // The resolver's value is used only when there is no signed-in user; with tenant claim
            // 3 the claim wins.
            HeaderTenantResolveContributor.Header.Value = 4;
            TestHost.SignIn("7", "3");
            Assert.Equal(3, _session.TenantId);
            // Use(tenant, user) overrides both values while the scope is open, and disposing it
            // brings the claims back.
            using (_session.Use(5, 9))
            {
                Assert.Equal((5, 9L), (_session.TenantId.Value, _session.UserId.Value));
            }

            // Anonymous: with no user claim, the session falls back to the resolver's 4.
            TestHost.SignIn(null, null);
            Assert.Equal(4, _session.TenantId);

            // A signed-in user with no tenant claim gets null, and the resolver is not consulted.
            TestHost.SignIn("7", null);
            Assert.Null(_session.TenantId);
        }

        [Fact]
        public void Without_multi_tenancy_every_session_is_tenant_1()
        {
            // Turned off on this host only; the tenant and the impersonator tenant both become 1,
            // even with impersonator claim 12.
            _host.Resolve<IMultiTenancyConfig>().IsEnabled = false;
            TestHost.SignIn("7", "3", "张三", new Claim(AbpClaimTypes.ImpersonatorTenantId, "12"));

            Assert.Equal(1, _session.TenantId);
            Assert.Equal(1, _session.ImpersonatorTenantId);
        }

        [Fact]
        public void The_name_claims_give_UserChName_and_the_account_UserName_but_not_under_an_override()
        {
            TestHost.SignIn("7", "3", "张三");
            Assert.Equal(("张三", "user7"), (_session.UserChName, _session.UserName));
            using (_session.Use(3, 7))
            {
                // Under an override both names are empty strings, not null.
                Assert.Equal(("", ""), (_session.UserChName, _session.UserName));
            }

            // A null display name adds no UserChName claim, which reads as "".
            TestHost.SignIn("7", "3", null);
            Assert.Equal("", _session.UserChName);
        }

        [Fact]
        public void Impersonator_ids_come_from_their_claims()
        {
            TestHost.SignIn("7", "3", "张三", new Claim(AbpClaimTypes.ImpersonatorUserId, "11"), new Claim(AbpClaimTypes.ImpersonatorTenantId, "12"));
            Assert.Equal((11L, 12), (_session.ImpersonatorUserId.Value, _session.ImpersonatorTenantId.Value));

            TestHost.SignIn("7", "3");
            Assert.Null(_session.ImpersonatorUserId);
            Assert.Null(_session.ImpersonatorTenantId);
        }

        [Fact]
        public void Each_tenant_works_with_its_own_process_configuration()
        {
            TestHost.SignIn("7", "3");
            var conf = _work.ProcessConf;
            // Repeated reads for one tenant return the same configuration object, and MgWorkConfs
            // is that configuration's MgConfs.
            Assert.Same(conf, _work.ProcessConf);
            Assert.Same(conf.MgConfs, _work.MgWorkConfs);

            TestHost.SignIn("8", "4");
            // Tenant 4 gets a configuration object of its own.
            Assert.NotSame(conf, _work.ProcessConf);
        }

        [Fact]
        public void Bill_info_follows_the_bill_type_of_the_entity()
        {
            TestHost.SignIn("7", "3");

            Assert.Same(_work.InnerDataSingle.GetBillInfoByBillType("Order"), _work.GetBillTableInfo(new Order()));
            Assert.NotSame(_work.InnerDataSingle.GetBillInfoByBillType("Invoice"), _work.GetBillTableInfo(new Order()));
            // A null entity gives null instead of a lookup.
            Assert.Null(_work.GetBillTableInfo<Order>(null));
        }

        [Fact]
        public async Task Serial_numbers_are_the_next_of_the_signed_in_tenant()
        {
            TestHost.SignIn("7", "3");
            var first = await _work.SetEntityNoAsync(new Order());
            var second = _work.SetEntityNo(new Order());
            TestHost.SignIn("8", "4");
            var other = await _work.SetEntityNoAsync(new Order());

            // Tenant 3 gets 1 then 2, with the async and sync calls sharing one counter, while
            // tenant 4 starts again at 1.
            Assert.Equal(new[] { "1", "2", "1" }, new[] { first.BillNo, second.BillNo, other.BillNo });
        }

        [Fact]
        public async Task A_host_sign_in_cannot_use_the_tenant_members()
        {
            // No tenant claim and tenant "0" both count as no tenant and give the same exception
            // message.
            TestHost.SignIn("7", null);
            Assert.Equal("获取不到用户租户信息!", Assert.Throws<Exception>(() => _work.ProcessConf).Message);

            TestHost.SignIn("7", "0");
            Assert.Equal("获取不到用户租户信息!", (await Assert.ThrowsAsync<Exception>(() => _work.SetEntityNoAsync(new Order()))).Message);
        }

        [Fact]
        public async Task A_service_built_without_the_container_approves_with_the_null_session()
        {
            TestHost.SignIn("7", "3", "张三");
            using var uow = _host.Begin();
            var repository = _host.Resolve<IRepository<Order, int>>();
            // Created with new, so the container injects nothing; only ObjectMapper is set by
            // hand, and approval runs with null approver fields.
            var service = new OrderApproveService(repository) { ObjectMapper = _host.Resolve<IObjectMapper>() };

            var approved = await service.ApprovedAsync(repository.InsertAndGetId(new Order()));

            Assert.Equal(ApproveState.Approved, approved.State);
            Assert.Null(approved.ApproverUserId);
            Assert.Null(approved.ApproverUserName);
            var order = new Order();
            // The session on this service returns the same instance it was given.
            Assert.Same(order, service.WorkSession.SetEntityNo(order));
        }
    }
}
