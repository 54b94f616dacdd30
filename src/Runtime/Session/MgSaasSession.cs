/*
 * Concrete session that adds nothing to SaasSessionBase. It passes its four dependencies through,
 * and ISingletonDependency registers it as one shared instance.
 */
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.MultiTenancy;
using Abp.Runtime;
using Abp.Runtime.Session;
using Saas.Runtime.Session.SerialNo;

namespace Saas.Runtime.Session
{
    public class MgSaasSession : SaasSessionBase, IMgSaasSession, ISingletonDependency
    {
        public MgSaasSession(
            IPrincipalAccessor principalAccessor,
            IMultiTenancyConfig multiTenancy,
            ITenantResolver tenantResolver,
            IAmbientScopeProvider<SessionOverride> sessionOverrideScopeProvider)
            : base(principalAccessor, multiTenancy, tenantResolver, sessionOverrideScopeProvider)
        {

        }

    }
}
