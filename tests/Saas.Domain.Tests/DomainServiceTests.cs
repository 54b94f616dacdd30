/*
 * Runs the domain services end to end against the in-memory repositories, in a fresh host for each
 * test. The constructor signs in user 7 of tenant 3 and then opens a unit of work that stays open
 * for the whole test, and Dispose closes it before the host. Services are resolved by type and
 * driven through their CUD and approve interfaces. The tests then compare what the services return
 * with what the repositories hold, and theories repeat one scenario across several service
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Saas.Domain.Services;
using Saas.Share;
using Xunit;

namespace Saas.Domain.Tests
{
    public class DomainServiceTests : IDisposable
    {
        private readonly TestHost _host = new TestHost();
        private readonly IDisposable _uow;

        public DomainServiceTests()
        {
            // Sets the claims on the current principal before any service runs; the approve tests
            // expect the approver id 7 and the name "user7" that SignIn builds from "7".
            TestHost.SignIn("7", "3", "张三");
            // Repository calls in every test run inside this unit of work; Dispose ends it before
            // the host that owns the container.
            _uow = _host.Begin();
        }

        public void Dispose()
        {
            _uow.Dispose();
            _host.Dispose();
        }

        private Order Stored(int id) => _host.Resolve<IRepository<Order, int>>().Get(id);

        /// <summary>
        /// Returns lines in stored order, which the update test depends on when it compares rows by
        /// position.
        /// </summary>
        private List<OrderLine> StoredLines() => _host.Resolve<IRepository<OrderLine, int>>().GetAllList();

        /// <summary>
        /// NewOrder(1, 2) gives two lines with Qty 1 and 2, both with Id 0 and FId 0, so the
        /// service must assign ids and the owner id.
        /// </summary>
        private static OrderDo NewOrder(params int[] qtys) =>
            new OrderDo { Name = "A", Entities = qtys.Select(q => new OrderLineDo { Qty = q }).ToList() };

        /// <summary>
        /// Creates a document with one line through the approve service of the given type.
        /// </summary>
        private async Task<(IApproveDomainService<OrderDo, int>, OrderDo, Hooks)> CreateWith(Type type)
        {
            // The casts hold only for types that implement the CUD, approve and IHasHooks
            // interfaces, as OrderApproveService and OrderLinesApproveService do.
            var service = _host.Resolve(type);
            var order = await ((ICudDomainService<OrderDo, int>)service).CreateAsync(NewOrder(1));
            return ((IApproveDomainService<OrderDo, int>)service, order, ((IHasHooks)service).Hooks);
        }

        [Fact]
        public async Task Create_update_and_delete_a_document_without_lines()
        {
            var service = _host.Resolve<OrderService>();

            var created = await service.CreateAsync(new OrderDo { Name = "A" });
            Assert.NotEqual(0, created.Id);
            Assert.Equal("A", Stored(created.Id).Name);

            await service.UpdateAsync(new OrderDo { Id = created.Id, Name = "B" });
            Assert.Equal("B", Stored(created.Id).Name);
            Assert.NotNull(Stored(created.Id).LastModificationTime);

            await service.DeleteAsync(created.Id);
            Assert.Empty(_host.Resolve<IRepository<Order, int>>().GetAllList());
        }

        [Fact]
        public async Task Create_with_lines_writes_the_document_id_into_each_line_and_hands_back_stored_ids()
        {
            var created = await _host.Resolve<OrderLinesService>().CreateAsync(NewOrder(1, 2));

            Assert.All(created.Entities, l => Assert.Equal(created.Id, l.FId));
            // The returned lines must match the stored rows in id, owner and quantity, in the same
            // order.
            Assert.Equal(StoredLines().Select(l => (l.Id, l.FId, l.Qty)), created.Entities.Select(l => (l.Id, l.FId, l.Qty)));
            // Two distinct ids show that each line was stored as its own row.
            Assert.Equal(2, created.Entities.Select(l => l.Id).Distinct().Count());
        }

        [Theory]
        [InlineData(typeof(OrderLinesService))]
        [InlineData(typeof(OrderLinesApproveService))]
        [InlineData(typeof(OrderClosedService))]
        public async Task Update_keeps_listed_lines_changed_deletes_unlisted_and_copies_in_new_and_foreign_ones(Type type)
        {
            var service = (ICudDomainService<OrderDo, int>)_host.Resolve(type);
            // The other document is created first, so its line is the first stored row, (other.Id,
            // 7).
            var other = await service.CreateAsync(NewOrder(7));
            var order = await service.CreateAsync(NewOrder(1, 2));
            var kept = order.Entities[0];
            kept.Qty = 10;
            // This line carries the Id of the other document's line but claims this order as
            // owner; the expected rows keep (other.Id, 7) and add a new (order.Id, 8), so it is
            // stored as a copy.
            var foreign = new OrderLineDo { Id = other.Entities[0].Id, FId = order.Id, Qty = 8 };
            // The original Qty 2 line is left out of the list, so the update should delete it.
            order.Entities = new List<OrderLineDo> { kept, new OrderLineDo { Qty = 3 }, foreign };

            await service.UpdateAsync(order);

            var lines = StoredLines();
            // Before the update the rows are (other,7), (order,1), (order,2); afterwards 1 has
            // become 10 in place, 2 is gone, and the new 3 and the copied 8 come at the end.
            Assert.Equal(new[] { (other.Id, 7), (order.Id, 10), (order.Id, 3), (order.Id, 8) }, lines.Select(l => (l.FId, l.Qty)));
            // The kept line keeps its Id, so it was updated rather than deleted and inserted
            // again.
            Assert.Equal(kept.Id, lines[1].Id);
            // The ids are written back into the list that was passed in, including a new id
            // replacing the one the foreign line carried.
            Assert.Equal(lines.Skip(1).Select(l => l.Id), order.Entities.Select(l => l.Id));
        }

        [Fact]
        public async Task Update_without_clear_up_replaces_all_old_lines()
        {
            var service = _host.Resolve<OrderLinesService>();
            service.ClearUp = false;
            var order = await service.CreateAsync(NewOrder(1, 2));
            // FId 99 is set on purpose; the expected row has order.Id as its owner, so the service
            // overwrites it.
            order.Entities = new List<OrderLineDo> { new OrderLineDo { Qty = 5, FId = 99 } };

            await service.UpdateAsync(order);

            var line = Assert.Single(StoredLines());
            Assert.Equal((order.Id, 5), (line.FId, line.Qty));
        }

        [Fact]
        public async Task Delete_removes_the_document_and_its_lines()
        {
            var service = _host.Resolve<OrderLinesApproveService>();
            var order = await service.CreateAsync(NewOrder(1, 2));

            await service.DeleteAsync(order.Id);

            Assert.Empty(StoredLines());
            Assert.Empty(_host.Resolve<IRepository<Order, int>>().GetAllList());
        }

        [Theory]
        [InlineData(typeof(OrderApproveService))]
        [InlineData(typeof(OrderLinesApproveService))]
        public async Task Approve_stamps_the_signed_in_approver_and_runs_the_hooks_once(Type type)
        {
            var (service, order, hooks) = await CreateWith(type);

            // Approving twice: the second call must leave the approver date unchanged and must not
            // run the hooks again.
            var approved = await service.ApprovedAsync(order.Id);
            var date = Stored(order.Id).ApproverDate;
            await service.ApprovedAsync(order.Id);

            // Approver id 7 and name "user7" come from the claims that SignIn built in the
            // constructor.
            Assert.Equal((ApproveState.Approved, 7L, "user7"), (approved.State, approved.ApproverUserId.Value, approved.ApproverUserName));
            Assert.NotNull(date);
            Assert.Equal(date, Stored(order.Id).ApproverDate);
            // Audit runs before MayAudit, and each runs once over both calls.
            Assert.Equal(new[] { "Audit", "MayAudit" }, hooks.Calls);
        }

        [Theory]
        [InlineData(typeof(OrderApproveService))]
        [InlineData(typeof(OrderLinesApproveService))]
        public async Task MayProcess_false_skips_only_the_optional_hooks(Type type)
        {
            var (service, order, hooks) = await CreateWith(type);

            // Passing false as the second argument drops MayAudit and MayUnAudit, while Audit and
            // UnAudit still run.
            await service.ApprovedAsync(order.Id, false);
            await service.UnApprovedAsync(order.Id, false);

            Assert.Equal(new[] { "Audit", "UnAudit" }, hooks.Calls);
        }

        /// <summary>
        /// Unapproving returns the document to Create with the single-entity service and to Saved
        /// with the lines service, as the inline data expects.
        /// </summary>
        [Theory]
        [InlineData(typeof(OrderApproveService), ApproveState.Create)]
        [InlineData(typeof(OrderLinesApproveService), ApproveState.Saved)]
        public async Task Unapprove_runs_the_hooks_then_returns_to_its_state_once(Type type, ApproveState state)
        {
            var (service, order, hooks) = await CreateWith(type);
            await service.ApprovedAsync(order.Id);

            var unapproved = await service.UnApprovedAsync(order.Id);
            // The second unapprove finds the document no longer approved and runs no hooks.
            await service.UnApprovedAsync(order.Id);

            Assert.Equal(state, unapproved.State);
            Assert.Equal(state, Stored(order.Id).State);
            Assert.Equal(new[] { "Audit", "MayAudit", "UnAudit", "MayUnAudit" }, hooks.Calls);
        }

        [Theory]
        [InlineData(typeof(OrderApproveService))]
        [InlineData(typeof(OrderLinesApproveService))]
        public async Task A_throwing_unaudit_hook_leaves_the_document_approved(Type type)
        {
            var (service, order, hooks) = await CreateWith(type);
            await service.ApprovedAsync(order.Id);
            // Set only after approval, so only the unaudit step fails.
            hooks.FailUnAudit = true;

            await Assert.ThrowsAsync<InvalidOperationException>(() => service.UnApprovedAsync(order.Id));

            // The stored state is expected to remain Approved even though the hook threw during
            // unapproval.
            Assert.Equal(ApproveState.Approved, Stored(order.Id).State);
        }

        [Fact]
        public async Task Close_and_disable_set_the_flag_on_the_stored_document()
        {
            var repository = _host.Resolve<IRepository<Order, int>>();
            // Four bare orders inserted straight into the repository, one for each service below.
            var ids = Enumerable.Range(0, 4).Select(_ => repository.InsertAndGetId(new Order())).ToArray();

            Assert.True((await _host.Resolve<OrderClosedService>().SetClosedAsync(ids[0], true)).IsClosed);
            Assert.True((await _host.Resolve<OrderDisabledApproveService>().SetDisabledAsync(ids[1], true)).IsDisabled);
            Assert.True((await _host.Resolve<OrderLinesDisabledApproveService>().SetDisabledAsync(ids[2], true)).IsDisabled);
            Assert.True((await _host.Resolve<OrderDisabledService>().SetDisabledAsync(ids[3], true)).IsDisabled);

            // Each service changed only its own document, and only the flag it is responsible for.
            Assert.Equal(new[] { (true, false), (false, true), (false, true), (false, true) },
                ids.Select(id => (Stored(id).IsClosed, Stored(id).IsDisabled)));
        }

        [Fact]
        public async Task An_unknown_id_fails_before_anything_changes()
        {
            var lines = _host.Resolve<OrderLinesService>();
            var order = await lines.CreateAsync(NewOrder(1));
            var approve = _host.Resolve<OrderLinesApproveService>();

            // Id 99 was never stored; had the lookup passed, the empty line list would have
            // removed the existing line, which the assert below rules out.
            await Assert.ThrowsAsync<EntityNotFoundException>(() => lines.UpdateAsync(new OrderDo { Id = 99, Entities = new List<OrderLineDo>() }));
            await Assert.ThrowsAsync<EntityNotFoundException>(() => approve.ApprovedAsync(99));

            Assert.Equal(order.Entities[0].Id, Assert.Single(StoredLines()).Id);
            // The failed approval ran no hook at all.
            Assert.Empty(approve.Hooks.Calls);
        }
    }
}
