namespace TelteBex.WebApi.ThirdRecover
{
    /// <summary>
    /// Each permission is an int rather than a bool, so it is not limited to two states; unset
    /// members read as 0.
    /// </summary>
    public class UserAclDto
    {
        /// <summary>
        /// 重命名权限
        /// </summary>
        public int rename { get; set; }

        /// <summary>
        /// 历史版本访问权限
        /// </summary>
        public int history { get; set; }

        /// <summary>
        /// 复制权限
        /// </summary>
        public int copy { get; set; }

        /// <summary>
        /// 导出权限
        /// </summary>
        public int export { get; set; }

        /// <summary>
        /// 打印权限
        /// </summary>
        public int print { get; set; }

        /// <summary>
        /// 评论权限
        /// </summary>
        public int comment { get; set; }
    }
}
