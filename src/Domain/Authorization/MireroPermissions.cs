/*
 * Holds the string constants that make up permission names: a dot separator, two top-level
 * segments, and ten child action names, each with a dot-prefixed form. Callers can join these into
 * dotted names such as "Pages.Administration.Select". SaaChildPersHelp turns a SaaChildPersEnum
 * value into either the bare action name or the dot-prefixed one. Both helpers share one mapping
 * and return null for any value they do not list.
 */
using Saas.Conf;

namespace Saas.Domain.Authorization
{
    public class MireroPermissions : MgSaasConf
    {
        /// <summary>
        /// The separator between segments of a permission name. The dot-prefixed constants in
        /// SaaChildPers use the same character as a literal.
        /// </summary>
        public const string _ = ".";
        public const string Pages = "Pages";
        public const string Administration = "Administration";
    }

    /// <summary>
    /// Inherits MireroPermissions, so the constants declared there can also be reached through this
    /// class, as in SaaChildPers.Pages.
    /// </summary>
    public class SaaChildPers : MireroPermissions
    {
        public const string Select = "Select";
        public const string Create = "Create";
        public const string Update = "Update";
        public const string Delete = "Delete";
        public const string Unapproved = "Unapproved";
        public const string Approved = "Approved";
        public const string Disable = "Disable";
        public const string Close = "Close";
        public const string EditOrder = "EditOrder";
        public const string Upload = "Upload";

        /// <summary>
        /// These are compile-time concatenations, so _Select is ".Select". Appending one to a
        /// parent name such as "Pages" gives "Pages.Select".
        /// </summary>
        public const string _Select = "."+Select;
        public const string _Create = "."+Create;
        public const string _Update = "."+Update;
        public const string _Delete = "."+Delete;
        public const string _Unapproved = "."+Unapproved;
        public const string _Approved = "."+Approved;
        public const string _Disable = "."+Disable;
        public const string _Close = "."+Close;
        public const string _EditOrder = "."+EditOrder;
        public const string _Upload = "." + Upload;
    }
    
    public static class SaaChildPersHelp
    {
        /// <summary>
        /// Returns the bare action name, for example "Create" for SaaChildPersEnum.Create.
        /// </summary>
        public static string GetChildPer(SaaChildPersEnum persEnum)
        {
            switch (persEnum)
            {
                case SaaChildPersEnum.Select:
                    return SaaChildPers.Select;
                case SaaChildPersEnum.Create:
                    return SaaChildPers.Create;
                case SaaChildPersEnum.Update:
                    return SaaChildPers.Update;
                case SaaChildPersEnum.Delete:
                    return SaaChildPers.Delete;
                case SaaChildPersEnum.Unapproved:
                    return SaaChildPers.Unapproved;
                case SaaChildPersEnum.Approved:
                    return SaaChildPers.Approved;
                // The enum member is named Disabled, but the permission string it maps to is
                // "Disable".
                case SaaChildPersEnum.Disabled:
                    return SaaChildPers.Disable;
                case SaaChildPersEnum.Close:
                    return SaaChildPers.Close;
                case SaaChildPersEnum.EditOrder:
                    return SaaChildPers.EditOrder;
                case SaaChildPersEnum.Upload:
                    return SaaChildPers.Upload;
                // Any value not listed returns null, including an integer cast to the enum. In C#,
                // concatenating null onto a parent name leaves that name unchanged.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Same mapping as GetChildPer, but it returns the dot-prefixed form, for example ".Upload"
        /// for SaaChildPersEnum.Upload.
        /// </summary>
        public static string GetChildPer_(SaaChildPersEnum persEnum)
        {
            switch (persEnum)
            {
                case SaaChildPersEnum.Select:
                    return SaaChildPers._Select;
                case SaaChildPersEnum.Create:
                    return SaaChildPers._Create;
                case SaaChildPersEnum.Update:
                    return SaaChildPers._Update;
                case SaaChildPersEnum.Delete:
                    return SaaChildPers._Delete;
                case SaaChildPersEnum.Unapproved:
                    return SaaChildPers._Unapproved;
                case SaaChildPersEnum.Approved:
                    return SaaChildPers._Approved;
                case SaaChildPersEnum.Disabled:
                    return SaaChildPers._Disable;
                case SaaChildPersEnum.Close:
                    return SaaChildPers._Close;
                case SaaChildPersEnum.EditOrder:
                    return SaaChildPers._EditOrder;
                case SaaChildPersEnum.Upload:
                    return SaaChildPers._Upload;
                default:
                    return null;
            }
        }
    }
}
