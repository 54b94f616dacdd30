namespace Saas.Runtime.Session
{
    /// <summary>
    /// 平台会话,只读取登录用户的声明信息
    /// </summary>
    public interface IMgSaasSession : ISaasSession
    {
    }
}
