/*
 * Numbers the child permission kinds, starting at 1 for Select and ending at 10 for Upload.
 */
namespace Saas.Domain.Authorization
{
    public enum SaaChildPersEnum
    {
        Select = 1,
        Create = 2,
        Update = 3,
        Delete = 4,
        Unapproved = 5,
        Approved = 6,
        Disabled = 7,
        Close = 8,
        EditOrder = 9,
        Upload = 10,
    }
}
