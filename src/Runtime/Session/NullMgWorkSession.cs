/*
 * Null-object work session that mirrors NullMgSaasSession for IMgWorkSession. Identity values are
 * null, the side is Host, and the configuration, serial-number and inner-data members all return
 * null. The bill lookups return null, and both SetEntityNo methods return the entity untouched.
 * Code that dereferences ProcessConf or SerialNoGenerate therefore has to handle null.
 */
using System;
using System.Threading.Tasks;
using Abp.MultiTenancy;
using Abp.Runtime.Session;
using Saas.Dapper.Entities;
using Saas.InnerData;
using Saas.Runtime.Session.InnerData;
using System.Collections.Generic;
using Saas.Runtime.Session.SerialNo;

namespace Saas.Runtime.Session
{
    /// <summary>
    /// Null (no-action) implementation of <see cref="IMgWorkSession"/>.
    /// </summary>
    public sealed class NullMgWorkSession : IMgWorkSession
    {
        public static NullMgWorkSession Instance { get; } = new NullMgWorkSession();
        public IMgProcessConf ProcessConf => null;
        public IReadOnlyDictionary<string, IMgConf> MgWorkConfs => null;
        public string UserName => null;

        public string UserChName => null;

        public long? UserId => null;

        public int? TenantId => null;

        public MultiTenancySides MultiTenancySide => MultiTenancySides.Host;

        public long? ImpersonatorUserId => null;

        public int? ImpersonatorTenantId => null;
        public IMgSerialNoGenerate SerialNoGenerate => null;
        public IInnerDataSingle InnerDataSingle => null;

        /// <summary>
        /// Non-generic overload that accepts any object and, like the generic one, returns null.
        /// </summary>
        public IBillInfo GetBillTableInfo(object entity)
        {
            return null;
        }

        public IBillInfo GetBillTableInfo<T>(T entity) where T : IHasBillType
        {
            return null;
        }

        public T SetEntityNo<T>(T entity) where T : IMayAutoBillNo
        {
            // Hands back the entity unchanged, as SetEntityNoAsync does; neither assigns a number.
            return entity;
        }

        public Task<T> SetEntityNoAsync<T>(T entity) where T : IMayAutoBillNo
        {
            // Returns a task that has already completed, so awaiting it continues synchronously.
            return Task.FromResult(entity);
        }

        public IDisposable Use(int? tenantId, long? userId)
        {
            return null;
        }
    }
}
