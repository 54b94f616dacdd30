/*
 * Adds an approval workflow to the create/update/delete document service, plus upkeep of push-down
 * links and source-link tracking around create and delete. Create and delete first call the two
 * link services, which default to null objects, and then work with the repository. ApprovedAsync
 * and UnApprovedAsync load the document and skip it if it is already in the target state.
 * Otherwise they switch ApproveState and call the abstract AuditProcessAsync or
 * UnAuditProcessAsync that subclasses supply. When mayProcess is true they also call the optional
 * MayAudit hooks, which do nothing by default.
 */
namespace Saas.Domain.Services
{
    using Abp.Domain.Entities;
    using Abp.Domain.Repositories;
    using Saas.Auditing;
    using Saas.BillPushed;
    using Saas.BillsForest;
    using Saas.Entities;
    using Saas.Share;
    using System.Threading.Tasks;

    /// <summary>
    /// 审核功能
    /// </summary>
    /// <typeparam name="TEntity">实体</typeparam>
    /// <typeparam name="TEntityDo">实体传输对象</typeparam>
    /// <typeparam name="TPrimaryKey">主键类型</typeparam>
    public abstract class DomainServiceApprove<TEntity, TEntityDo, TPrimaryKey> : DomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey>, IDomainServiceApprove<TEntity, TEntityDo, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>, IApproved, ISetCreateApproveState
        where TEntityDo : class, IEntity<TPrimaryKey>
    {
        /// <summary>
        /// 下推关系
        /// </summary>
        public virtual IPushedLinkDown PushedLinkDown { get; set; }
        /// <summary>
        /// 源头关联追踪
        /// </summary>
        public virtual ILinkTargetRelationForest LinkTargetRelation { get; set; }

        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="repository"></param>
        protected DomainServiceApprove(IRepository<TEntity, TPrimaryKey> repository)
            : base(repository)
        {
            // Null-object defaults let CreateAsync and DeleteAsync call both link services without
            // null checks when nothing else assigns these public properties.
            this.PushedLinkDown = NullPushedLinkDown.Instance;
            this.LinkTargetRelation = NullLinkTargetRelationForest.Instance;
        }
        /// <summary>
        /// 创建单据
        /// </summary>
        /// <param name="entityDo">传输对象</param>
        public override async Task<TEntityDo> CreateAsync(TEntityDo entityDo)
        {
            // The base result is discarded; the same entityDo instance is passed to the link
            // services and returned, so values the base writes must land on that instance.
            await base.CreateAsync(entityDo);
            // Links are merged only after the base create has run, so they see the document as
            // created.
            await this.PushedLinkDown.LoadLinkDownAsync(entityDo, true); // 合并下推和转换关系
            await this.LinkTargetRelation.PushLinkAsync(entityDo);
            return entityDo;
        }
        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="id">主键</param>
        public override async Task DeleteAsync(TPrimaryKey id)
        {
            // Abp's GetAsync throws when no row has this id, so a missing id fails before any link
            // is touched.
            var entity = await this._repository.GetAsync(id);
            // Links are removed while the entity still exists, before the repository delete.
            await this.PushedLinkDown.RemoveLinkDownAsync(entity); // 删除下推关系
            await this.LinkTargetRelation.RemoveLinkAsync(entity);
            await this._repository.DeleteAsync(entity);
        }
        /// <summary>
        /// 审核 - 验证同时执行继承者审核动作
        /// </summary>
        /// <param name="id">单据Id</param>
        /// <param name="mayProcess">是否执行后续处理</param>
        public virtual async Task<TEntityDo> ApprovedAsync(TPrimaryKey id, bool mayProcess = true)
        {
            var entity = await this._repository.GetAsync(id);
            // Repeat calls on an approved document return it unchanged: no hooks run and the
            // approver fields are not overwritten.
            if (entity.State == ApproveState.Approved) return MapToEntityDo(entity);
            // The state is set before the hooks run, so AuditProcessAsync already sees Approved;
            // if a hook throws, the in-memory entity keeps the new state.
            entity.SetApproveState(ApproveState.Approved); // 修改审批状态
            if (entity is IFullApproved fullApproved)
            {
                // Local time from DateTime.Now, not UTC.
                fullApproved.ApproverDate = System.DateTime.Now;
                fullApproved.ApproverUserName = this.WorkSession.UserName;
                fullApproved.ApproverUserId = this.WorkSession.UserId;
            }
            await AuditProcessAsync(entity);
            if (mayProcess)
                await this.MayAuditProcessAsync(entity);
            return MapToEntityDo(entity);
        }

        /// <summary>
        /// 反审核 - 验证同时执行继承者反审核动作
        /// </summary>
        /// <param name="id">单据Id</param>
        /// <param name="mayProcess">是否执行后续处理</param>
        public virtual async Task<TEntityDo> UnApprovedAsync(TPrimaryKey id, bool mayProcess = true)
        {
            var entity = await this._repository.GetAsync(id);
            // A document already in Create state is returned as is, and no unapprove hooks run.
            if (entity.State == ApproveState.Create) return MapToEntityDo(entity);
            // Unlike approval, the hooks run while the old state is still set, and the state
            // becomes Create only after they finish; a throwing hook leaves the state unchanged.
            await UnAuditProcessAsync(entity);
            if (mayProcess)
                await this.MayUnAuditProcessAsync(entity);
            entity.SetApproveState(ApproveState.Create); // 修改审批状态
            return MapToEntityDo(entity);
        }

        /// <summary>
        /// 反审核时,如果存在显性关系的后续处理(默认不做任何处理)
        /// </summary>
        /// <param name="entity">已经反审核的单据对象</param>
        protected virtual async Task MayUnAuditProcessAsync(TEntity entity) { }
        /// <summary>
        /// 审核时,如果存在显性关系的后续处理(默认不做任何处理)
        /// </summary>
        /// <param name="entity">已经审核的单据对象</param>
        protected virtual async Task MayAuditProcessAsync(TEntity entity) { }
        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="entity"></param>
        protected abstract Task UnAuditProcessAsync(TEntity entity);
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="entity"></param>
        protected abstract Task AuditProcessAsync(TEntity entity);
    }
}
