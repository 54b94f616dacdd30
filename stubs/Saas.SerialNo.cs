// Stand-in for the product's serial-number part (Saas.SerialNo), which no registry serves: one
// generator per tenant that writes the tenant's next number (1, 2, 3... as text) into BillNo, and
// the module that the domain module depends on.
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Modules;
using Saas.Dapper.Entities;
using Saas.Runtime.Session.SerialNo;

namespace Saas.SerialNo
{
    /// <summary>
    /// 租户的流水号生成器
    /// </summary>
    public class MgSerialNoGenerate : IMgSerialNoGenerate
    {
        private long _lastNo;

        public Task SetSerialNoAsync<T>(T entity) where T : IMayAutoBillNo
        {
            entity.BillNo = Interlocked.Increment(ref _lastNo).ToString();
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// 流水号生成器的获取辅助类,单例
    /// </summary>
    public class SerialNoSingle : ISerialNoSingle, ISingletonDependency
    {
        private readonly ConcurrentDictionary<int, IMgSerialNoGenerate> _generates = new ConcurrentDictionary<int, IMgSerialNoGenerate>();

        public IMgSerialNoGenerate NoGenerateOfTenant(int tenantId)
        {
            return _generates.GetOrAdd(tenantId, id => new MgSerialNoGenerate());
        }
    }

    public class SaasSerialNoModule : AbpModule
    {
    }
}
