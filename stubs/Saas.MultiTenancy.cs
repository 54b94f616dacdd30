// Stand-in for the product's multi-tenancy helpers (Saas.MultiTenancy), which no registry serves:
// the tenant checks that the auditing helper makes on any entity.
using Abp.Domain.Entities;

namespace Saas.MultiTenancy
{
    /// <summary>
    /// 多租户实体的判断
    /// </summary>
    public static class MultiTenancyExtensions
    {
        /// <summary>
        /// 是否为多租户实体
        /// </summary>
        public static bool IsMultiTenantEntity(this object entity)
        {
            return entity is IMayHaveTenant || entity is IMustHaveTenant;
        }

        /// <summary>
        /// 是否属于指定的租户
        /// </summary>
        public static bool IsTenantEntity(this object entity, int? tenantId)
        {
            if (entity is IMustHaveTenant mustHaveTenant)
            {
                return mustHaveTenant.TenantId == tenantId;
            }

            return entity is IMayHaveTenant mayHaveTenant && mayHaveTenant.TenantId == tenantId;
        }

        /// <summary>
        /// 是否为宿主实体
        /// </summary>
        public static bool IsHostEntity(this object entity)
        {
            return entity is IMayHaveTenant mayHaveTenant && !mayHaveTenant.TenantId.HasValue;
        }
    }
}
