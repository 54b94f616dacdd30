/*
 * Null-object session: every user, tenant and impersonator value is null, the side is Host, and
 * Use returns null instead of a disposable scope.
 */
using System;
using Abp.MultiTenancy;
using Abp.Runtime.Session;

namespace Saas.Runtime.Session
{
    public sealed class NullMgSaasSession : IMgSaasSession
    {
        public static NullMgSaasSession Instance { get; } = new NullMgSaasSession();

        public string UserName => null;

        public string UserChName => null;

        public long? UserId => null;

        public int? TenantId => null;

        public MultiTenancySides MultiTenancySide => MultiTenancySides.Host;

        public long? ImpersonatorUserId => null;

        public int? ImpersonatorTenantId => null;

        public IDisposable Use(int? tenantId, long? userId)
        {
            return null;
        }
    }
}
