// Stand-in for the product's entity flags (Saas.Entities), which no registry serves: the flags
// that the disable, close and approve services set.
using Saas.Share;

namespace Saas.Entities
{
    /// <summary>
    /// 可禁用
    /// </summary>
    public interface IHasDisabled
    {
        bool IsDisabled { get; set; }
    }

    /// <summary>
    /// 可关闭
    /// </summary>
    public interface IHasClosed
    {
        bool IsClosed { get; set; }
    }

    /// <summary>
    /// 可设置审批状态
    /// </summary>
    public interface ISetCreateApproveState
    {
        void SetApproveState(ApproveState state);
    }
}
