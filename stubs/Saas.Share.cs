// Stand-in for the product's shared types (Saas.Share), which no registry serves: the approval
// states that the auditing helper and the approve services set and read.
namespace Saas.Share
{
    /// <summary>
    /// 单据审批状态
    /// </summary>
    public enum ApproveState
    {
        /// <summary>
        /// 创建
        /// </summary>
        Create = 0,
        /// <summary>
        /// 已提交
        /// </summary>
        Submited = 1,
        /// <summary>
        /// 已审核
        /// </summary>
        Approved = 2,
        /// <summary>
        /// 已保存
        /// </summary>
        Saved = 3,
    }
}
