/*
 * Test entities, DTOs and thin domain services that the domain service tests run against. Order
 * implements every interface the services and the auditing code read, and OrderLine rows point
 * back to their order through FId. OrderDo and OrderLineDo are the DTO side, which the test module
 * maps to and from the entities with AutoMapper. Each service subclass only passes the Order and
 * OrderLine repositories to a library base class. The approve services send their hook steps to a
 * Hooks recorder, so tests can check which steps ran, in what order, and can make the unaudit step
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;
using Abp.Domain.Repositories;
using Saas.Auditing;
using Saas.Dapper.Entities;
using Saas.Domain.Services;
using Saas.Entities;
using Saas.Share;

namespace Saas.Domain.Tests
{
    /// <summary>
    /// The application's document: one entity with every flag the services and the auditing helper read.
    /// </summary>
    public class Order : Entity<int>, IMayHaveTenant, IHasCreationTime, Saas.Auditing.ICreationAudited,
        Saas.Auditing.IModificationAudited, IHasDeletionTime, Saas.Auditing.IDeletionAudited,
        IApproved, ISetCreateApproveState, IFullApproved, IHasClosed, IHasDisabled, IHasBillType, IMayAutoBillNo
    {
        public string Name { get; set; }
        public string BillNo { get; set; }
        public int? TenantId { get; set; }
        public DateTime CreationTime { get; set; }
        public long? CreatorUserId { get; set; }
        public string CreatorUserName { get; set; }
        public DateTime? LastModificationTime { get; set; }
        public long? LastModifierUserId { get; set; }
        public string LastModifierUserName { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? DeletionTime { get; set; }
        public long? DeleterUserId { get; set; }
        public string DeleterUserName { get; set; }
        public ApproveState State { get; set; }
        public DateTime? ApproverDate { get; set; }
        public long? ApproverUserId { get; set; }
        public string ApproverUserName { get; set; }
        public bool IsClosed { get; set; }
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Assigns the state as given, with no check of the current state.
        /// </summary>
        public void SetApproveState(ApproveState state) => State = state;

        /// <summary>
        /// The session looks up bill table info by this key; the session tests expect the same info
        /// object as a direct lookup of "Order".
        /// </summary>
        public string BillType() => "Order";
    }

    public class OrderLine : Entity<int>, IIsEntities<int>
    {
        /// <summary>
        /// Holds the Id of the owning Order; the create and update tests expect the service to
        /// write it into every line.
        /// </summary>
        public int FId { get; set; }
        public int Qty { get; set; }
    }

    public class OrderDo : Entity<int>, IHasEntities<OrderLineDo>
    {
        public string Name { get; set; }
        public ApproveState State { get; set; }
        public long? ApproverUserId { get; set; }
        public string ApproverUserName { get; set; }
        public DateTime? LastModificationTime { get; set; }
        public bool IsClosed { get; set; }
        public bool IsDisabled { get; set; }
        /// <summary>
        /// Starts as an empty list so a document built without lines, as in the plain create test,
        /// never carries a null line list.
        /// </summary>
        public List<OrderLineDo> Entities { get; set; } = new List<OrderLineDo>();
    }

    public class OrderLineDo : Entity<int>, IIsEntities<int>
    {
        public int FId { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Records the approval hooks that ran; UnAuditProcessAsync throws when asked to.
    /// </summary>
    public class Hooks
    {
        /// <summary>
        /// Step names in the order they ran; each service instance owns its own recorder, which
        /// tests reach through IHasHooks.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();
        public bool FailUnAudit { get; set; }

        public Task Run(string name)
        {
            // The throw comes before Calls.Add, so a failed unaudit step leaves no "UnAudit" entry
            // behind.
            if (name == "UnAudit" && FailUnAudit) throw new InvalidOperationException(name);
            Calls.Add(name);
            return Task.CompletedTask;
        }
    }

    public class OrderService : DomainServiceBaseCud<Order, OrderDo, int>
    {
        public OrderService(IRepository<Order, int> repository) : base(repository)
        {
        }
    }

    public class OrderLinesService : DomainServiceBaseCud<Order, OrderDo, OrderLine, OrderLineDo>
    {
        public OrderLinesService(IRepository<Order, int> repository, IRepository<OrderLine, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        /// <summary>
        /// Write-only switch onto the base class's FlowClearUpEntities; with false, the update test
        /// expects every old line to be replaced.
        /// </summary>
        public bool ClearUp { set => FlowClearUpEntities = value; }
    }

    public interface IHasHooks
    {
        Hooks Hooks { get; }
    }

    public class OrderApproveService : DomainServiceApprove<Order, OrderDo, int>, IHasHooks
    {
        /// <summary>
        /// One recorder per service instance, so the calls seen by one test never mix with another
        /// service's.
        /// </summary>
        public Hooks Hooks { get; } = new Hooks();

        public OrderApproveService(IRepository<Order, int> repository) : base(repository)
        {
        }

        /// <summary>
        /// Each of the four hook overrides records its step name through Hooks.Run and returns the
        /// completed task.
        /// </summary>
        protected override Task AuditProcessAsync(Order entity) => Hooks.Run("Audit");
        protected override Task MayAuditProcessAsync(Order entity) => Hooks.Run("MayAudit");
        protected override Task UnAuditProcessAsync(Order entity) => Hooks.Run("UnAudit");
        protected override Task MayUnAuditProcessAsync(Order entity) => Hooks.Run("MayUnAudit");
    }

    public class OrderLinesApproveService : DomainServiceApprove<Order, OrderDo, OrderLine, OrderLineDo>, IHasHooks
    {
        public Hooks Hooks { get; } = new Hooks();

        public OrderLinesApproveService(IRepository<Order, int> repository, IRepository<OrderLine, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        protected override Task AuditProcessAsync(Order entity) => Hooks.Run("Audit");
        protected override Task MayAuditProcessAsync(Order entity) => Hooks.Run("MayAudit");
        protected override Task UnAuditProcessAsync(Order entity) => Hooks.Run("UnAudit");
        protected override Task MayUnAuditProcessAsync(Order entity) => Hooks.Run("MayUnAudit");
    }

    public class OrderClosedService : DomainServiceApproveWithClosed<Order, OrderDo, OrderLine, OrderLineDo>
    {
        public OrderClosedService(IRepository<Order, int> repository, IRepository<OrderLine, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        /// <summary>
        /// No-op hooks, because the tests use this service only for its close and update paths.
        /// </summary>
        protected override Task AuditProcessAsync(Order entity) => Task.CompletedTask;
        protected override Task UnAuditProcessAsync(Order entity) => Task.CompletedTask;
    }

    public class OrderDisabledApproveService : DomainServiceApproveWithDisabled<Order, OrderDo, int>
    {
        public OrderDisabledApproveService(IRepository<Order, int> repository) : base(repository)
        {
        }

        protected override Task AuditProcessAsync(Order entity) => Task.CompletedTask;
        protected override Task UnAuditProcessAsync(Order entity) => Task.CompletedTask;
    }

    /// <summary>
    /// The 6-parameter class leaves the detail-line steps to the application; disabling needs none.
    /// </summary>
    public class OrderLinesDisabledApproveService : DomainServiceApproveWithDisabled<Order, OrderDo, int, OrderLine, OrderLineDo, int>
    {
        public OrderLinesDisabledApproveService(IRepository<Order, int> repository, IRepository<OrderLine, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        protected override Task AuditProcessAsync(Order entity) => Task.CompletedTask;
        protected override Task UnAuditProcessAsync(Order entity) => Task.CompletedTask;
        /// <summary>
        /// These three line steps throw; the tests call this service only through SetDisabledAsync,
        /// which does not reach them.
        /// </summary>
        protected override Task<List<OrderLine>> GetEntitiesAsync(int fId) => throw new NotSupportedException();
        protected override Task<OrderDo> SaveUpEntitiesAsync(OrderDo entityDo) => throw new NotSupportedException();
        protected override Task ClearUpEntitiesAsync(OrderDo entityDo) => throw new NotSupportedException();
    }

    public class OrderDisabledService : DomainServiceDisabled<Order, OrderDo, int>
    {
        public OrderDisabledService(IRepository<Order, int> repository) : base(repository)
        {
        }
    }
}
