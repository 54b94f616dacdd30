using Abp.Runtime.Session;
namespace Saas.Runtime.Session
{
    /// <summary>
    /// Adds user display fields to the Abp session. Both can be null when no user is logged in.
    /// </summary>
    public interface ISaasSession : IAbpSession
    {
        /// <summary>
        /// 账号
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// 中文名称
        /// </summary>
        string UserChName { get; }
        
    }
}
