/*
 * Abstract domain services for documents with a header entity, child line entities and an approval
 * step. The generic base extends create and delete so that link-down pushes and linked-bill
 * relations are written or removed along with the document. It also adds ApprovedAsync and
 * UnApprovedAsync, which switch the header's approve state around subclass hooks. The int-keyed
 * subclass handles the lines: each line's FId points to its header, stale stored lines are
 * deleted, and incoming lines are either updated or inserted. PushedLinkDown and
 * LinkTargetRelation start as null-object implementations and can be replaced by setting the
 * properties.
 */
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Services;
using Saas.Auditing;
using Saas.BillPushed;
using Saas.BillsForest;
using Saas.Dapper.Entities;
using Saas.Entities;
using Saas.Share;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Saas.Domain.Services
{
    /// <summary>
    /// Int-keyed form of the generic service below; it supplies the line handling that relies on
    /// FId holding the header's int Id.
    /// </summary>
    public abstract class DomainServiceApprove<TEntity, TEntityDo, TEntities, TEntitiesDo> :
 DomainServiceApprove<TEntity, TEntityDo, int, TEntities, TEntitiesDo, int>
 , IDomainServiceApprove
 <TEntity, TEntityDo, TEntities, TEntitiesDo>
 where TEntity : class, Abp.Domain.Entities.IEntity<int>, IApproved, ISetCreateApproveState
 where TEntityDo : class, Abp.Domain.Entities.IEntity<int>,
 IHasEntities<TEntitiesDo>
 where TEntities : class, Abp.Domain.Entities.IEntity<int>, IIsEntities<int>
 where TEntitiesDo : class, Abp.Domain.Entities.IEntity<int>, IIsEntities<int>
    {
        protected DomainServiceApprove(
            IRepository<TEntity, int> repository,
            IRepository<TEntities, int> entitiesRepository)
            : base(repository, entitiesRepository)
        {
        }

        protected override async Task ClearUpEntitiesAsync(TEntityDo entityDo)
        {
            // Grouping by Id gives one key per distinct incoming Id, so duplicate incoming lines
            // count as one match.
            var qurey = entityDo.Entities.GroupBy(g => g.Id);
            var qes =await GetEntitiesAsync(entityDo.Id);
            foreach (var item in qes)
            {
                // A count of zero means no incoming line carries this stored Id, so the stored
                // line has been dropped from the document.
                if (qurey.Where(x=>x.Key==item.Id).Count() <= 0)
                {
                    await _entitiesRepository.DeleteAsync(item);
                }
            }
        }

        /// <summary>
        /// Walks the incoming lines in order and updates or inserts each one. It returns the same
        /// entityDo instance it was given.
        /// </summary>
        protected override async Task<TEntityDo> SaveUpEntitiesAsync(TEntityDo entityDo)
        {
            foreach (var item in entityDo.Entities)
            {
                // An existing line is updated only when it already belongs to this document, as sent
                // and as stored; a line of another document is copied in as a new row.
                if (item.Id != 0 && item.FId == entityDo.Id
                    && await _entitiesRepository.CountAsync(x => x.Id == item.Id && x.FId == entityDo.Id) > 0)
                {
                    var updatedEntities = await _entitiesRepository.GetAsync(item.Id);
                    MapToUp(item, updatedEntities);
                    continue;
                }

                var newEntities = ObjectMapper.Map<TEntities>(item);
                // Setting Id to 0 makes the insert create a new key even when the line was copied
                // from another document. FId then ties the new row to this header.
                newEntities.Id = 0;
                newEntities.FId = entityDo.Id;
                await _entitiesRepository.InsertAndGetIdAsync(newEntities);
                // The arguments are in the reverse order from the update branch, with the inserted
                // row first, so the incoming line can take values from the new row, such as its
                // generated Id.
                MapToUp(newEntities, item);
            }

            return entityDo;
        }
        
        /// <summary>
        /// Returns every stored line whose FId equals the header Id; the list is empty when the
        /// header has none.
        /// </summary>
        protected override async Task<List<TEntities>> GetEntitiesAsync(int fId)
        {
            return await _entitiesRepository.GetAllListAsync(x => x.FId == fId);
        }
    }


    public abstract class DomainServiceApprove<TEntity, TEntityDo,TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey> :
        DomainServiceBaseCud<TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        , IDomainServiceApprove
        <TEntity, TEntityDo, TPrimaryKey, TEntities, TEntitiesDo, TEntitiesKey>
        where TEntity : class, Abp.Domain.Entities.IEntity<TPrimaryKey>, IApproved, ISetCreateApproveState
        where TEntityDo : class, Abp.Domain.Entities.IEntity<TPrimaryKey>, IHasEntities<TEntitiesDo>
        where TEntities : class, Abp.Domain.Entities.IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
        where TEntitiesDo : class, Abp.Domain.Entities.IEntity<TEntitiesKey>, IIsEntities<TPrimaryKey>
    {
        public virtual IPushedLinkDown PushedLinkDown { get; set; }

        /// <summary>
        /// 用于联单信息存储
        /// </summary>
        public virtual ILinkTargetRelationForest LinkTargetRelation { get; set; }

        protected DomainServiceApprove(
            IRepository<TEntity, TPrimaryKey> repository,
            IRepository<TEntities, TEntitiesKey> entitiesRepository)
            : base(repository, entitiesRepository)
        {
            // Null objects let CreateAsync and DeleteAsync call both services unconditionally when
            // nothing else has been assigned.
            PushedLinkDown = NullPushedLinkDown.Instance;
            LinkTargetRelation = NullLinkTargetRelationForest.Instance;
        }

        /// <summary>
        /// The link-down load and link push run only after base.CreateAsync has saved the document.
        /// </summary>
        public override async Task<TEntityDo> CreateAsync(TEntityDo entityDo)
        {
            await base.CreateAsync(entityDo);
            await PushedLinkDown.LoadLinkDownAsync(entityDo, true);
            await LinkTargetRelation.PushLinkAsync(entityDo);
            return entityDo;
        }

        /// <summary>
        /// Links are removed before the lines and the header are deleted, so the link services
        /// still receive the loaded header entity.
        /// </summary>
        public override async Task DeleteAsync(TPrimaryKey id)
        {
            var entity = await _repository.GetAsync(id);
            await PushedLinkDown.RemoveLinkDownAsync(entity);
            await LinkTargetRelation.RemoveLinkAsync(entity);
            await DeleteAllEntitiesAsync(entity.Id);
            await _repository.DeleteAsync(entity);
        }

        /// <summary>
        /// A document that is already Approved returns at once, so its hooks never run twice.
        /// Otherwise the state is set before AuditProcessAsync runs. Passing mayProcess as false
        /// skips only the optional MayAuditProcessAsync hook.
        /// </summary>
        public virtual async Task<TEntityDo> ApprovedAsync(
            TPrimaryKey id,bool mayProcess= true)
        {
            var entity = await _repository.GetAsync(id);
            if (entity.State == ApproveState.Approved)
            {
                return MapToEntityDo(entity);
            }
            entity.SetApproveState(ApproveState.Approved);
            if (entity is IFullApproved approved)
            {
                // Approver stamp uses local server time and the current session's account name and
                // user id.
                approved.ApproverDate = DateTime.Now;
                approved.ApproverUserName = WorkSession.UserName;
                approved.ApproverUserId = WorkSession.UserId;
            }
            await AuditProcessAsync(entity);
            if (mayProcess)
            {
                await MayAuditProcessAsync(entity);
            }

            return MapToEntityDo(entity);
        }

        /// <summary>
        /// Only Saved returns early, so any other state runs the un-audit hooks. The state changes
        /// to Saved only after the hooks finish; ApprovedAsync uses the reverse order.
        /// </summary>
        public virtual async Task<TEntityDo> UnApprovedAsync(
            TPrimaryKey id, bool mayProcess = true)
        {
            var entity = await _repository.GetAsync(id);
            if (entity.State == ApproveState.Saved)
            {
                return MapToEntityDo(entity);
            }

            await UnAuditProcessAsync(entity);
            if (mayProcess)
            {
                await MayUnAuditProcessAsync(entity);
            }

            entity.SetApproveState(ApproveState.Saved);
            return MapToEntityDo(entity);
        }
        /// <summary>
        /// Subclasses must supply both the audit and the un-audit work for their document type.
        /// </summary>
        protected abstract Task UnAuditProcessAsync(TEntity entity);

        protected abstract Task AuditProcessAsync(TEntity entity);

        /// <summary>
        /// Optional hooks that do nothing by default; subclasses override them for extra work that
        /// callers can skip through mayProcess.
        /// </summary>
        protected virtual async Task MayUnAuditProcessAsync(TEntity entity)
        {
        }

        protected virtual async Task MayAuditProcessAsync(TEntity entity)
        {
        }
    }
}
