// Stand-in for the product's configuration part (Saas.Conf), which no registry serves: only the
// base class that the permission constants derive from.
namespace Saas.Conf
{
    /// <summary>
    /// 配置常量的基类
    /// </summary>
    public class MgSaasConf
    {
    }
}
