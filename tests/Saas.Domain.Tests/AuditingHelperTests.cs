/*
 * Checks SaasEntityAuditingHelper's stamping rules on an Order, with current tenant 3 and user 7:
 * creation fills the time and, only for an own-tenant entity with no preset creator, the creator;
 * modification refreshes the modifier and clears it when there is no user; approval and deletion
 * stamp once; and creation moves an approvable entity to Submited. Each call takes the
 * multi-tenancy config and a list of data filter settings, where a filter named as disabled turns
 * its rule off.
 */
using System;
using System.Collections.Generic;
using Abp.Configuration.Startup;
using Abp.Domain.Uow;
using Saas.Domain.Entities.Auditing;
using Saas.Share;
using Xunit;

namespace Saas.Domain.Tests
{
    public class AuditingHelperTests : IDisposable
    {
        /// <summary>
        /// An empty list leaves every data filter at its default, so no rule is switched off.
        /// </summary>
        private static readonly List<DataFilterConfiguration> None = new List<DataFilterConfiguration>();
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a fresh host, disposed in
        /// Dispose.
        /// </summary>
        private readonly TestHost _host = new TestHost();
        private readonly IMultiTenancyConfig _config;

        public AuditingHelperTests()
        {
            _config = _host.Resolve<IMultiTenancyConfig>();
        }

        public void Dispose() => _host.Dispose();

        /// <summary>
        /// Builds a setting that turns off the named filter, e.g. "CreationUserId" or
        /// "ApproveState".
        /// </summary>
        private static List<DataFilterConfiguration> Disabled(string filter) =>
            new List<DataFilterConfiguration> { new DataFilterConfiguration(filter, false) };

        /// <summary>
        /// Rows read entity tenant, preset creator, filter on, expected creator: only tenant 3 with
        /// no creator and the filter on gets user 7; a preset 5 is kept, tenant 4 and a host entity
        /// get none, and disabling CreationUserId stops the stamp.
        /// </summary>
        [Theory]
        [InlineData(3, null, true, 7L)]
        [InlineData(3, 5L, true, 5L)]
        [InlineData(4, null, true, null)]
        [InlineData(null, null, true, null)]
        [InlineData(3, null, false, null)]
        public void Creation_stamps_the_time_and_the_creator_of_the_current_tenants_entity(int? entityTenant, long? creator, bool filterOn, long? expected)
        {
            var order = new Order { TenantId = entityTenant, CreatorUserId = creator };

            // The name is expected only where the id 7 is stamped.
            SaasEntityAuditingHelper.SetCreationAuditProperties(_config, order, 3, 7, "张三", filterOn ? None : Disabled("CreationUserId"));

            // The creation time is stamped in every row, even where the creator is not.
            Assert.NotEqual(default, order.CreationTime);
            Assert.Equal(expected, order.CreatorUserId);
            Assert.Equal(expected == 7 ? "张三" : null, order.CreatorUserName);
        }

        [Fact]
        public void Modification_stamps_the_time_and_clears_the_modifier_when_there_is_no_user()
        {
            var order = new Order { TenantId = 3 };
            SaasEntityAuditingHelper.SetModificationAuditProperties(_config, order, 3, 7, "张三", None);
            Assert.Equal((7L, "张三"), (order.LastModifierUserId.Value, order.LastModifierUserName));
            Assert.NotNull(order.LastModificationTime);

            // A second call with no user clears the modifier id the first call set.
            SaasEntityAuditingHelper.SetModificationAuditProperties(_config, order, 3, null, null, None);
            Assert.Null(order.LastModifierUserId);
        }

        [Fact]
        public void Approval_stamps_date_and_approver_once_and_only_when_approved()
        {
            var approved = new Order { TenantId = 3, State = ApproveState.Approved };
            var submitted = new Order { TenantId = 3, State = ApproveState.Submited };

            SaasEntityAuditingHelper.SetFullApprovedProperties(_config, approved, 3, 7, "张三", None);
            var date = approved.ApproverDate;
            // A later call by user 8 leaves the first approver and date in place, and the Submited
            // entity gets neither.
            SaasEntityAuditingHelper.SetFullApprovedProperties(_config, approved, 3, 8, "李四", None);
            SaasEntityAuditingHelper.SetFullApprovedProperties(_config, submitted, 3, 7, "张三", None);

            Assert.NotNull(date);
            Assert.Equal((date, 7L, "张三"), (approved.ApproverDate, approved.ApproverUserId.Value, approved.ApproverUserName));
            Assert.Null(submitted.ApproverDate);
            Assert.Null(submitted.ApproverUserId);
        }

        [Fact]
        public void Creation_submits_an_approvable_entity_unless_the_ApproveState_filter_is_disabled()
        {
            // Both orders start in the default Create state.
            var submitted = new Order();
            var kept = new Order();

            SaasEntityAuditingHelper.SetCreateApprovedProperties(_config, submitted, 3, 7, "张三", None);
            // With ApproveState disabled the state stays Create instead of becoming Submited.
            SaasEntityAuditingHelper.SetCreateApprovedProperties(_config, kept, 3, 7, "张三", Disabled("ApproveState"));

            Assert.Equal(ApproveState.Submited, submitted.State);
            Assert.Equal(ApproveState.Create, kept.State);
        }

        [Fact]
        public void Deletion_stamps_once_and_the_deleter_only_for_the_same_tenant()
        {
            var own = new Order { TenantId = 3 };
            var other = new Order { TenantId = 4 };

            SaasEntityAuditingHelper.SetDeletionAuditProperties(_config, own, 3, 7, "张三", None);
            var time = own.DeletionTime;
            // Repeating the delete as user 8 keeps the first time and deleter; the tenant 4 entity
            // still gets a deletion time but no deleter.
            SaasEntityAuditingHelper.SetDeletionAuditProperties(_config, own, 3, 8, "李四", None);
            SaasEntityAuditingHelper.SetDeletionAuditProperties(_config, other, 3, 7, "张三", None);

            Assert.NotNull(time);
            Assert.Equal((time, 7L, "张三"), (own.DeletionTime, own.DeleterUserId.Value, own.DeleterUserName));
            Assert.NotNull(other.DeletionTime);
            Assert.Null(other.DeleterUserId);
        }
    }
}
