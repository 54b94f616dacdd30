/*
 * Base session that reads identity from the current principal's claims: user id, tenant id,
 * impersonator ids and two name claims. While a session override is active, the override supplies
 * UserId and TenantId, and both name properties return empty strings. With multi-tenancy disabled,
 * TenantId and ImpersonatorTenantId are fixed at 1. Every property reads PrincipalAccessor on each
 * access, so a singleton derived session stores no per-request values.
 */
using System.Linq;
using Abp;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.MultiTenancy;
using Abp.Runtime;
using Abp.Runtime.Security;
using Abp.Runtime.Session;
using Abp.Timing;
using Saas;

namespace Saas.Runtime.Session
{
    public abstract class SaasSessionBase : AbpSessionBase, ISaasSession, ISingletonDependency
    {
        /// <summary>
        /// Display name from the custom "UserChName" claim. It returns an empty string rather than
        /// null when there is no principal or the claim is missing or empty.
        /// </summary>
        public string UserChName
        {
            get
            {
                if (OverridedValue != null)
                {
                    return "";
                }

                var principal = PrincipalAccessor.Principal;
                var nameClaim = principal?.Claims.FirstOrDefault(c => c.Type == "UserChName");
                return string.IsNullOrEmpty(nameClaim?.Value) ? "" : nameClaim.Value;
            }
        }

        /// <summary>
        /// The login account from the user name claim; empty, as UserChName, under an override or
        /// when the claim is missing.
        /// </summary>
        public string UserName
        {
            get
            {
                return OverridedValue != null ? "" : PrincipalAccessor.Principal?.Claims.FirstOrDefault(c => c.Type == AbpClaimTypes.UserName)?.Value ?? "";
            }
        }

        /// <summary>
        /// A missing, empty or non-numeric claim yields null. For example, "42" gives 42 and "abc"
        /// gives null.
        /// </summary>
        public override long? UserId
        {
            get
            {
                if (OverridedValue != null)
                {
                    //If there is an override, use it
                    return OverridedValue.UserId;
                }

                var principal = PrincipalAccessor.Principal;
                var nameClaim = principal?.Claims.FirstOrDefault(c => c.Type == AbpClaimTypes.UserId);
                if (string.IsNullOrEmpty(nameClaim?.Value))
                {
                    return null;
                }

                long userId;
                if (!long.TryParse(nameClaim.Value, out userId))
                {
                    return null;
                }

                return userId;
            }
        }

        /// <summary>
        /// Tries each source in turn: a fixed 1 when multi-tenancy is off, then the override, then
        /// the tenant claim. The resolver is consulted only when there is no user id, so a
        /// signed-in user without a tenant claim gets null. Convert.ToInt32 throws on a non-numeric
        /// claim, unlike the TryParse used by UserId.
        /// </summary>
        public override int? TenantId
        {
            get
            {
                if (!MultiTenancy.IsEnabled)
                {
                    return 1;
                }

                if (OverridedValue != null)
                {
                    //If there is an override, use it
                    return OverridedValue.TenantId;
                }

                var principal = PrincipalAccessor.Principal;
                var tenantIdClaim = principal?.Claims.FirstOrDefault(c => c.Type == AbpClaimTypes.TenantId);
                if (!string.IsNullOrEmpty(tenantIdClaim?.Value))
                {
                    return System.Convert.ToInt32(tenantIdClaim.Value);
                }

                if (!UserId.HasValue)
                {
                    return TenantResolver.ResolveTenantId();
                }
                return null;
            }
        }

        /// <summary>
        /// Ignores any override and the multi-tenancy setting. A non-numeric claim makes
        /// Convert.ToInt64 throw.
        /// </summary>
        public override long? ImpersonatorUserId
        {
            get
            {
                var principal = PrincipalAccessor.Principal;
                var impersonatorUserIdClaim = principal?.Claims.FirstOrDefault(c => c.Type == AbpClaimTypes.ImpersonatorUserId);
                if (string.IsNullOrEmpty(impersonatorUserIdClaim?.Value))
                {
                    return null;
                }

                return System.Convert.ToInt64(impersonatorUserIdClaim.Value);
            }
        }

        /// <summary>
        /// Returns 1 when multi-tenancy is off, as TenantId does, but does not consult the
        /// override.
        /// </summary>
        public override int? ImpersonatorTenantId
        {
            get
            {
                if (!MultiTenancy.IsEnabled)
                {
                    return 1;
                }
                var principal = PrincipalAccessor.Principal;
                var impersonatorTenantIdClaim = principal?.Claims.FirstOrDefault(c => c.Type == AbpClaimTypes.ImpersonatorTenantId);
                if (string.IsNullOrEmpty(impersonatorTenantIdClaim?.Value))
                {
                    return null;
                }

                return System.Convert.ToInt32(impersonatorTenantIdClaim.Value);
            }
        }

        /// <summary>
        /// Source of the principal whose claims every property reads.
        /// </summary>
        protected IPrincipalAccessor PrincipalAccessor { get; }

        protected ITenantResolver TenantResolver { get; }
        public SaasSessionBase(
            IPrincipalAccessor principalAccessor,
            IMultiTenancyConfig multiTenancy,
            ITenantResolver tenantResolver,
            IAmbientScopeProvider<SessionOverride> sessionOverrideScopeProvider)
            : base(multiTenancy, sessionOverrideScopeProvider)
        {
            TenantResolver = tenantResolver;
            PrincipalAccessor = principalAccessor;
        }
    }
}
