/*
 * Work session that extends the base session with per-tenant services. The tenant's process
 * configuration and bill metadata come from the injected IInnerDataSingle, and its serial-number
 * generator comes from ISerialNoSingle. Each of these properties reads TenantId, which throws when
 * there is no tenant or the tenant is 0. Because the session is a singleton, the tenant is
 * resolved again on every access and never cached.
 */
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.MultiTenancy;
using Abp.Runtime;
using Abp.Runtime.Session;
using Saas.Dapper.Entities;
using Saas.InnerData;
using Saas.Runtime.Session.InnerData;
using System.Collections.Generic;
using Saas.Runtime.Session.SerialNo;
using System.Threading.Tasks;
using System;

namespace Saas.Runtime.Session
{
    public class MgWorkSession : SaasSessionBase, IMgWorkSession, ISingletonDependency
    {
        protected readonly ISerialNoSingle _serialNoSingle;

        /// <summary>
        /// 租户Id
        /// </summary>
        public new int TenantId
        {
            get
            {
                return GetTenantId();
            }
        }

        public IReadOnlyDictionary<string, IMgConf> MgWorkConfs => ProcessConf.MgConfs;
        public IInnerDataSingle InnerDataSingle { get; protected set; }
        public IMgSerialNoGenerate SerialNoGenerate => _serialNoSingle.NoGenerateOfTenant(TenantId);
        public IMgProcessConf ProcessConf => InnerDataSingle.ProcessConfOfTenant(TenantId);
        public MgWorkSession(
            IPrincipalAccessor principalAccessor,
            IMultiTenancyConfig multiTenancy,
            ITenantResolver tenantResolver,
            IAmbientScopeProvider<SessionOverride> sessionOverrideScopeProvider,
            IInnerDataSingle innerDataSingle,
            ISerialNoSingle serialNoSingle
            )
            : base(principalAccessor, multiTenancy, tenantResolver, sessionOverrideScopeProvider)
        {
            InnerDataSingle = innerDataSingle;
            _serialNoSingle = serialNoSingle;
        }

        /// <summary>
        /// A null entity returns null. Otherwise the bill type the entity reports is looked up in
        /// the current tenant's inner data.
        /// </summary>
        public virtual IBillInfo GetBillTableInfo<T>(T entity) where T : IHasBillType
        {
            var billTypeable = (IHasBillType)entity;
            if (billTypeable == null)
                return null;
            return InnerDataSingle.GetBillInfoByBillType(billTypeable.BillType());
        }

        protected virtual int GetTenantId()
        {
            if (!base.TenantId.HasValue || base.TenantId == 0)
            {
                throw new Exception("获取不到用户租户信息!");
            }
            return base.TenantId.Value;
        }

        /// <summary>
        /// Blocks on SetEntityNoAsync and returns the same entity object with its serial number
        /// set.
        /// </summary>
        public T SetEntityNo<T>(T entity) where T : IMayAutoBillNo
        {
            return SetEntityNoAsync<T>(entity).GetAwaiter().GetResult();
        }

        public async Task<T> SetEntityNoAsync<T>(T entity) where T : IMayAutoBillNo
        {
            await SerialNoGenerate.SetSerialNoAsync(entity);
            return entity;
        }
    }
}
