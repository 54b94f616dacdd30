/*
 * Builds the permission tree for one module. SetPermissions reuses the root "Pages" permission or
 * creates it, then adds a module child named "Pages." plus ModuleName for both host and tenant
 * sides, and hands that child to the derived class's SetModulePermissions. Derived classes call
 * the protected Set...ChildPermission helpers to attach leaf permissions, whose names append
 * suffixes such as ".Select" to the parent's name. ModuleName is static, so every derived provider
 * shares it and it holds the value from whichever constructor ran last. L reads it as the
 * localization source.
 */
using Abp.Authorization;
using Abp.Localization;
using Abp.MultiTenancy;
using Saas.Domain.Localization;

namespace Saas.Domain.Authorization
{
    public abstract class SaasAuthorizationProvider : AuthorizationProvider
    {
        #region Fileds

        /// <summary>
        /// 模块名称，在派生类中赋值
        /// </summary>
        protected static string ModuleName;
        
        /// <summary>
        /// Called from SetPermissions with the new module permission; the derived class adds its
        /// own child permissions beneath it here.
        /// </summary>
        public abstract void SetModulePermissions(Permission modulePre);

        /// <summary>
        /// Each suffix is appended both to the parent permission name and to the localization key,
        /// so a parent "Pages.Sales.Order" gets the child "Pages.Sales.Order.Select".
        /// </summary>
        private readonly string _Select = ".Select";
        private readonly string _Create = ".Create";
        private readonly string _Update = ".Update";
        private readonly string _Delete = ".Delete";
        private readonly string _Approved = ".Approved";
        private readonly string _Unapproved = ".Unapproved";
        private readonly string _Disable = ".Disable";
        private readonly string _Close = ".Close";

        #endregion


        /// <summary>
        /// Overwrites the shared static ModuleName, so a provider built later changes the name that
        /// earlier instances use in SetPermissions and L.
        /// </summary>
        public SaasAuthorizationProvider(string moduleName)
        {
            ModuleName = moduleName;
        }

        public override void SetPermissions(IPermissionDefinitionContext context)
        {
            //创建根权限.
            var root = context.GetPermissionOrNull("Pages") ?? context.CreatePermission("Pages", L("Pages"));

            // With ModuleName "Sales" the child is named "Pages.Sales" and localized by the key
            // "Sales"; Host | Tenant makes it usable on both sides.
            var moduleList = root.CreateChildPermission(root.Name + "." + ModuleName,
                L(ModuleName), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);

            // Runs only after the module permission exists, because derived code builds its
            // children under it.
            SetModulePermissions(moduleList);
        }


        /// <summary>
        /// The localization key head is kept apart from the permission name: head "Order" under
        /// "Pages.Sales.Order" gives key "Order.Select" for the permission
        /// "Pages.Sales.Order.Select".
        /// </summary>
        protected virtual void SetCrudChildPermission(Permission permission, string localNameHead)
        {
            // Passing true makes L return a SaasLocalizableString rather than a plain
            // LocalizableString.
            permission.CreateChildPermission(permission.Name + _Select,
                L(localNameHead + _Select, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
            permission.CreateChildPermission(permission.Name + _Create,
                L(localNameHead + _Create, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
            permission.CreateChildPermission(permission.Name + _Update,
                L(localNameHead + _Update, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
            permission.CreateChildPermission(permission.Name + _Delete,
                L(localNameHead + _Delete, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
        }


        /// <summary>
        /// 设置CRUD组件,包括 增删改查 以及禁用功能
        /// </summary>
        /// <param name="permission">父级权限</param>
        /// <param name="localNameHead">本地化字符串</param>
        protected virtual void SetCrudWithDisableChildPermission(Permission permission, string localNameHead)
        {
            //增删改查
            SetCrudChildPermission(permission, localNameHead);
            //禁用功能
            permission.CreateChildPermission(permission.Name + _Disable,
                L(localNameHead + _Disable, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
        }


        /// <summary>
        /// 设置CRUD和审批权限
        /// </summary>
        /// <param name="permission"></param>
        /// <param name="localNameHead"></param>
        protected virtual void SetCrudWithApproveChildPermission(Permission permission, string localNameHead)
        {
            // Starts with the four CRUD children, then adds the Approved and Unapproved pair.
            SetCrudChildPermission(permission, localNameHead);

            permission.CreateChildPermission(permission.Name + _Approved,
                L(localNameHead + _Approved, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
            permission.CreateChildPermission(permission.Name + _Unapproved,
                L(localNameHead + _Unapproved, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
        }


        /// <summary>
        /// 设置CRUD组件,包括 增删改查、审批 以及禁用功能
        /// </summary>
        /// <param name="permission">父级权限</param>
        /// <param name="localNameHead">本地化字符串</param>
        protected virtual void SetAllWithDisableChildPermission(Permission permission, string localNameHead)
        {
            // Seven children in all: Select, Create, Update, Delete, Approved, Unapproved, then
            // Disable.
            SetCrudWithApproveChildPermission(permission, localNameHead);
            permission.CreateChildPermission(permission.Name + _Disable,
                L(localNameHead + _Disable, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
        }


        /// <summary>
        /// 设置CRUD组件,包括 增删改查、审批 以及关闭功能
        /// </summary>
        /// <param name="permission">父级权限</param>
        /// <param name="localNameHead">本地化字符串</param>
        protected virtual void SetAllWithCloseChildPermission(Permission permission, string localNameHead)
        {
            // Same seven-child layout as SetAllWithDisableChildPermission, but with Close in place
            // of Disable.
            SetCrudWithApproveChildPermission(permission, localNameHead);
            permission.CreateChildPermission(permission.Name + _Close,
                L(localNameHead + _Close, true), multiTenancySides: MultiTenancySides.Host | MultiTenancySides.Tenant);
        }

        /// <summary>
        /// Gets localized UI string.
        /// </summary>
        /// <param name="name">Text name</param>
        /// <param name="multiNodes">是否是多节点类型</param>
        protected static ILocalizableString L(string name, bool multiNodes = false)
        {
            //默认不转换多节点
            if (!multiNodes)
            {
                // Single-node keys become a plain LocalizableString, with ModuleName as the source
                // name.
                return new LocalizableString(name, ModuleName);
            }

            // ModuleName is read at call time, so the source is whatever the most recent
            // constructor assigned.
            return new SaasLocalizableString(name, ModuleName, multiNodes);
        }

    }
}
