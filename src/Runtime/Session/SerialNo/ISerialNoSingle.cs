namespace Saas.Runtime.Session.SerialNo
{
    /// <summary>
    /// 流水号生成器的获取辅助类,单例
    /// </summary>
    public interface ISerialNoSingle
    {
        /// <summary>
        /// 获取租户的流水号生成器
        /// </summary>
        /// <param name="tenantId">租户Id</param>
        /// <returns></returns>
        IMgSerialNoGenerate NoGenerateOfTenant(int tenantId);
    }
}
