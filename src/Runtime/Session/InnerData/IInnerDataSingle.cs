using Saas.InnerData;

namespace Saas.Runtime.Session.InnerData
{
    /// <summary>
    /// 内部数据获取辅助类,单例
    /// </summary>
    public interface IInnerDataSingle
    {
        /// <summary>
        /// 获取租户的过程配置
        /// </summary>
        /// <param name="tenantId">租户Id</param>
        /// <returns></returns>
        IMgProcessConf ProcessConfOfTenant(int tenantId);

        /// <summary>
        /// 根据单据类型获取单据信息
        /// </summary>
        /// <param name="billType">单据类型</param>
        /// <returns></returns>
        IBillInfo GetBillInfoByBillType(string billType);
    }
}
