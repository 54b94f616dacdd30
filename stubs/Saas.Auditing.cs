// Stand-in for the product's auditing contracts (Saas.Auditing), which no registry serves: the
// audit fields that the auditing helper stamps and the approve services fill.
using System;
using Abp.Domain.Entities.Auditing;
using Saas.Share;

namespace Saas.Auditing
{
    /// <summary>
    /// 创建人信息
    /// </summary>
    public interface ICreationAudited
    {
        long? CreatorUserId { get; set; }

        string CreatorUserName { get; set; }
    }

    /// <summary>
    /// 最后修改人信息
    /// </summary>
    public interface IModificationAudited : IHasModificationTime
    {
        long? LastModifierUserId { get; set; }

        string LastModifierUserName { get; set; }
    }

    /// <summary>
    /// 删除人信息
    /// </summary>
    public interface IDeletionAudited
    {
        long? DeleterUserId { get; set; }

        string DeleterUserName { get; set; }
    }

    /// <summary>
    /// 审批状态
    /// </summary>
    public interface IApproved
    {
        ApproveState State { get; }
    }

    /// <summary>
    /// 审核人信息
    /// </summary>
    public interface IFullApproved
    {
        DateTime? ApproverDate { get; set; }

        long? ApproverUserId { get; set; }

        string ApproverUserName { get; set; }
    }
}
