/*
 * Fills audit fields on an entity object before it is saved: creation, modification, approval,
 * initial approval state and deletion. Each method first checks which audit interfaces the entity
 * implements and returns early when it implements none of them. The user-id methods then skip the
 * user fields when no user id is given. The creation, modification and approval methods also skip
 * them when multi-tenancy is enabled and the entity belongs to another tenant, or when the entity
 * is a host entity while a tenant is set. Every method also stops when auditFields contains a
 * disabled entry for its field name; an absent entry counts as enabled.
 */
using Abp.Configuration.Startup;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;
using Abp.Domain.Uow;
using Abp.Extensions;
using Abp.Timing;
using Saas.Auditing;
using Saas.Entities;
using Saas.MultiTenancy;
using Saas.Share;
using System.Collections.Generic;
using System.Linq;
using ICreationAudited = Saas.Auditing.ICreationAudited;
using IModificationAudited = Saas.Auditing.IModificationAudited;
using IDeletionAudited = Saas.Auditing.IDeletionAudited;

namespace Saas.Domain.Entities.Auditing
{
    public static class SaasEntityAuditingHelper
    {
        public static void SetCreationAuditProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> auditFields)
        {
            //原则：
            //1）有前台制定值时保存前台数据，
            //2）前台没有指定值时，先查找二次开发是否已指前台数据
            //3) 二次开发也没有制定值是，才自动进行记录数据的保存
            if (!(entityAsObj is IHasCreationTime entityWithCreationTime))
            {
                return;
            }
            // A default DateTime is treated as unset, so a creation time already supplied by the
            // caller is kept.
            if (entityWithCreationTime.CreationTime == default(System.DateTime))
            {
                entityWithCreationTime.CreationTime = Abp.Timing.Clock.Now;
            }
            // An entity that only has a creation time gets nothing more than the timestamp set
            // above.
            if (!(entityAsObj is ICreationAudited))
            {
                return;
            }
            // With no user id, the method leaves CreatorUserId as it is and does not clear it.
            if (!userId.HasValue)
            {
                return;
            }
            var entity = entityAsObj as ICreationAudited;
            // A creator id already supplied by the caller or by earlier code is kept, and the
            // creator name is left untouched as well.
            if (entity.CreatorUserId.HasValue)
            {
                return;
            }
            if (multiTenancyConfig != null && multiTenancyConfig.IsEnabled)
            {
                // If IsMultiTenantEntity holds but IsTenantEntity(tenantId) does not, no creator
                // is written.
                if (entity.IsMultiTenantEntity() && !entity.IsTenantEntity(tenantId))
                {
                    return;
                }
                // While a tenant id is present, entities for which IsHostEntity holds get no
                // creator.
                if (tenantId.HasValue && entity.IsHostEntity())
                {
                    return;
                }
            }
            // Looks up the first entry named "CreationUserId". FirstOrDefault throws if
            // auditFields is null. Only an entry that exists with IsEnabled false stops the write.
            var item = auditFields.FirstOrDefault(e => e.FilterName == "CreationUserId");
            if (item != null && !item.IsEnabled)
            {
                return;
            }
            entity.CreatorUserId = userId;
            entity.CreatorUserName = userName;
        }
        public static void SetModificationAuditProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> auditFields)
        {
            // The modification time is refreshed on every call, even when no user is recorded
            // below.
            if (entityAsObj is IHasModificationTime)
            {
                entityAsObj.As<IHasModificationTime>().LastModificationTime = Abp.Timing.Clock.Now;
            }

            if (!(entityAsObj is IModificationAudited entity))
            {
                return;
            }
            // Unlike creation, the modifier id is cleared rather than kept. LastModifierUserName
            // is not touched on this path.
            if (!userId.HasValue)
            {
                entity.LastModifierUserId = null;
                return;
            }
            if (multiTenancyConfig != null && multiTenancyConfig.IsEnabled)
            {
                if (entity.IsMultiTenantEntity() && !entity.IsTenantEntity(tenantId))
                {
                    entity.LastModifierUserId = null;
                    return;
                }
                if (tenantId.HasValue && entity.IsHostEntity())
                {
                    entity.LastModifierUserId = null;
                    return;
                }
            }
            var item = auditFields.FirstOrDefault(e => e.FilterName == "LastModifierUserId");
            // When the "LastModifierUserId" entry is disabled, the method returns before any
            // modifier fields are written. Whatever values were already on the entity stay.
            if (item != null && !item.IsEnabled)
            {
                return;
            }
            entity.LastModifierUserId = userId;
            entity.LastModifierUserName = userName;
        }
        public static void SetFullApprovedProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> auditFields)
        {
            if (!(entityAsObj is IApproved entity))
            {
                return;
            }
            // The entity must implement both IApproved, for State, and IFullApproved, for the
            // approver fields.
            if (!(entityAsObj is IFullApproved entityFull))
            {
                return;
            }
            // An existing ApproverDate means the approval was already recorded, so the date and
            // approver are written at most once.
            if (entityFull.ApproverDate.HasValue)
            {
                return;
            }
            // Nothing is recorded until State is Approved. An entity that is still submitted
            // passes through unchanged.
            if (entity.State != ApproveState.Approved)
            {
                return;
            }

            // The date is stamped before the user checks. A later return can therefore leave a
            // date with a null ApproverUserId, and because the date is now set, later calls stop
            // at the ApproverDate check.
            entityFull.ApproverDate = Clock.Now;

            if (!userId.HasValue)
            {
                entityFull.ApproverUserId = null;
                return;
            }
            if (multiTenancyConfig != null && multiTenancyConfig.IsEnabled)
            {
                if (entityAsObj.IsMultiTenantEntity() && !entityAsObj.IsTenantEntity(tenantId))
                {
                    entityFull.ApproverUserId = null;
                    return;
                }
                if (tenantId.HasValue && entityAsObj.IsHostEntity())
                {
                    entityFull.ApproverUserId = null;
                    return;
                }
            }
            // A disabled "ApproverUserId" entry leaves the approver fields as they were, while the
            // date above is already set.
            var item = auditFields.FirstOrDefault(e => e.FilterName == "ApproverUserId");
            if (item != null && !item.IsEnabled)
            {
                return;
            }
            entityFull.ApproverUserId = userId;
            entityFull.ApproverUserName = userName;
        }
        /// <summary>
        /// Puts an entity that supports it into the Submited state through SetApproveState. This
        /// happens regardless of user or tenant, and is skipped only when the "ApproveState" entry
        /// is disabled.
        /// </summary>
        public static void SetCreateApprovedProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> auditFields)
        {
            if (!(entityAsObj is ISetCreateApproveState entity))
            {
                return;
            }
            var item = auditFields.FirstOrDefault(e => e.FilterName == "ApproveState");
            if (item != null && !item.IsEnabled)
            {
                return;
            }
            entity.SetApproveState(ApproveState.Submited);
        }

        #region 未重新的逻辑     
        /// <summary>
        /// Records the deletion time and deleter, keeping any values already present.
        /// </summary>
        public static void SetDeletionAuditProperties(IMultiTenancyConfig multiTenancyConfig, object entityAsObj, int? tenantId, long? userId, string userName, IReadOnlyList<DataFilterConfiguration> auditFields)
        {
            if (entityAsObj is IHasDeletionTime)
            {
                var entity = entityAsObj.As<IHasDeletionTime>();
                if (!entity.DeletionTime.HasValue)
                {
                    entity.DeletionTime = Clock.Now;
                }
            }

            if (entityAsObj is IDeletionAudited)
            {
                var entity = entityAsObj.As<IDeletionAudited>();
                // A deleter already recorded is kept, along with its name.
                if (entity.DeleterUserId != null)
                {
                    return;
                }
                if (!userId.HasValue)
                {
                    entity.DeleterUserId = null;
                    return;
                }
                var item = auditFields.FirstOrDefault(e => e.FilterName == "DeleterUserId");
                if (item != null && !item.IsEnabled)
                {
                    return;
                }
                // This tenant check reads TenantId directly and runs whether or not multi-tenancy
                // is enabled. For example, with entity TenantId 5, tenantId 5 records the user,
                // but tenantId null or 6 clears DeleterUserId.
                if (entity is IMayHaveTenant || entity is IMustHaveTenant)
                {
                    if ((entity is IMayHaveTenant mayBeTanentEntity && mayBeTanentEntity.TenantId == tenantId) ||
                        (entity is IMustHaveTenant mustBeTenantEntity && mustBeTenantEntity.TenantId == tenantId))
                    {
                        entity.DeleterUserId = userId;
                        entity.DeleterUserName = userName;
                    }
                    else
                    {
                        entity.DeleterUserId = null;
                    }
                }
                else
                {
                    // An entity without a tenant interface always gets the user recorded.
                    entity.DeleterUserId = userId;
                    entity.DeleterUserName = userName;
                }
            }
        }
        #endregion
    }
}
