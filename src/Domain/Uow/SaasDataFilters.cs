namespace Saas.Domain.Uow
{
    /// <summary>
    /// Filter names used when enabling or disabling data filters. SoftDelete, MustHaveTenant and
    /// MayHaveTenant match the standard Abp filter names, so code using these constants reaches the
    /// same filters as Abp.
    /// </summary>
    public static class SaasDataFilters
    {
        /// <summary>
        /// Name of the "ISoftDelete" filter and "IsDisabled".
        /// </summary>
        public const string HasDisabled = "HasDisabled";
        /// <summary>
        /// Name of the "ISoftDelete" filter.
        /// </summary>
        public const string SoftDelete = "SoftDelete";

        /// <summary>
        /// 多公司模式，
        /// </summary>
        public const string MustHaveTenant = "MustHaveTenant";

        /// <summary>
        /// Name of the "IMayHaveTenant" filter.
        /// </summary>
        public const string MayHaveTenant = "MayHaveTenant";

        /// <summary>
        /// 基础参数,Filter的参数.
        /// </summary>
        public static class Parameters
        {
            /// <summary>
            /// Parameter names are lower camel case and must match the names the filters were
            /// registered with, or setting a parameter has no effect on the filter.
            /// </summary>
            public const string IsDisabled = "isDisabled";

            /// <summary>
            /// Name of the "IHaveTenant" parameter.
            /// </summary>
            public const string TenantId = "tenantId";

            /// <summary>
            /// Name of the "ISoftDelete.IsDeleted" parameter.
            /// </summary>
            public const string IsDeleted = "isDeleted";
        }
    }
}
