// Stand-in for the product's inner-data part (Saas.InnerData), which no registry serves: one
// process configuration per tenant and one bill info per bill type, each made on first request and
// handed out again after, and the module that the domain module depends on. The configurations
// hold no work domains here.
using System.Collections.Concurrent;
using System.Collections.Generic;
using Abp.Dependency;
using Abp.Modules;
using Saas.Runtime.Session.InnerData;

namespace Saas.InnerData
{
    /// <summary>
    /// 过程配置
    /// </summary>
    public interface IMgProcessConf
    {
        IReadOnlyDictionary<string, IMgConf> MgConfs { get; }
    }

    /// <summary>
    /// 工作域配置
    /// </summary>
    public interface IMgConf
    {
    }

    /// <summary>
    /// 单据信息
    /// </summary>
    public interface IBillInfo
    {
    }

    /// <summary>
    /// 租户的过程配置
    /// </summary>
    public class MgProcessConf : IMgProcessConf
    {
        public IReadOnlyDictionary<string, IMgConf> MgConfs { get; } = new Dictionary<string, IMgConf>();
    }

    /// <summary>
    /// 单据类型的单据信息
    /// </summary>
    public class BillInfo : IBillInfo
    {
    }

    /// <summary>
    /// 内部数据获取辅助类,单例
    /// </summary>
    public class InnerDataSingle : IInnerDataSingle, ISingletonDependency
    {
        private readonly ConcurrentDictionary<int, IMgProcessConf> _processConfs = new ConcurrentDictionary<int, IMgProcessConf>();
        private readonly ConcurrentDictionary<string, IBillInfo> _billInfos = new ConcurrentDictionary<string, IBillInfo>();

        public IMgProcessConf ProcessConfOfTenant(int tenantId)
        {
            return _processConfs.GetOrAdd(tenantId, id => new MgProcessConf());
        }

        public IBillInfo GetBillInfoByBillType(string billType)
        {
            return _billInfos.GetOrAdd(billType, type => new BillInfo());
        }
    }

    public class SaasInnerDataModule : AbpModule
    {
    }
}
