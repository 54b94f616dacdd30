/*
 * Keeps the audit field names as constants, so code refers to each one by a single shared
 * spelling.
 */
namespace Saas.Domain.Uow
{
    public static class SaasAuditFields
    {
        public const string CreationUserId = "CreationUserId";
        public const string LastModifierUserId = "LastModifierUserId";
        public const string DeleterUserId = "DeleterUserId";
        public const string ApproverUserId = "ApproverUserId";
        public const string ApproveState = "ApproveState";

    }
}
