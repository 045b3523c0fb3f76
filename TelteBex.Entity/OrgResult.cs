namespace TelteBex.Entity
{
    /// <summary>
    /// ECM 组织接口的结果
    /// </summary>
    public class OrgResult
    {
        public bool Success { get; set; }

        public int Result { get; set; }

        public string Message { get; set; }

        public string Id { get; set; }

        public int IdentityId { get; set; }

        public string PositionId { get; set; }

        public int PositionIdentytiId { get; set; }
    }

    /// <summary>
    /// 用户的职位（主职位或兼职）
    /// </summary>
    public class OrgPositionV2Dto
    {
        public bool IsMain { get; set; }

        public string PositionId { get; set; }
    }

    /// <summary>
    /// ECM 授权信息
    /// </summary>
    public class LicenseResultEntity
    {
    }
}
