using System.Collections.Generic;
using TelteBex.WebApi.EcmRecover;

namespace TelteBex.WebApi.ThirdRecover
{
    /// <summary>
    /// 给第三方的文档信息
    /// </summary>
    public class FileInfoDto
    {
        public string id { get; set; }

        public string name { get; set; }

        public decimal version { get; set; }

        public int size { get; set; }

        public string creator { get; set; }

        public string create_time { get; set; }

        public string modifier { get; set; }

        public string modify_time { get; set; }

        public string download_url { get; set; }

        public int preview_pages { get; set; }

        public UserAclDto user_acl { get; set; }

        public List<ThirdWatermarkDto> watermark { get; set; }
    }

    /// <summary>
    /// 水印（type 1 为文字水印）
    /// </summary>
    public class ThirdWatermarkDto
    {
        public int type { get; set; }

        public string value { get; set; }

        public string fillstyle { get; set; }

        public string font { get; set; }

        public string rotate { get; set; }

        public string translateX { get; set; }

        public string translateY { get; set; }
    }

    /// <summary>
    /// 用户及头像
    /// </summary>
    public class ThirdUserInfoDto
    {
        public string id { get; set; }

        public string name { get; set; }

        public string extension { get; set; }

        public string userFaceData { get; set; }
    }

    /// <summary>
    /// 指定版本的文件信息
    /// </summary>
    public class ThirdSpecificVerFileInfoDto
    {
        public string id { get; set; }

        public string name { get; set; }

        public string version { get; set; }

        public int size { get; set; }

        public string create_time { get; set; }

        public string creator { get; set; }

        public string modify_time { get; set; }

        public string modifier { get; set; }
    }

    /// <summary>
    /// 指定版本的文件（ECM 字段加创建人、修改人）
    /// </summary>
    public class ThirdSpecificVerFileDto : SpecificVerFileDto
    {
        public ThirdUserInfoDto creator { get; set; }

        public ThirdUserInfoDto modifier { get; set; }
    }

    /// <summary>
    /// 历史版本
    /// </summary>
    public class ThirdHistoryFileVersionDto
    {
        public string id { get; set; }

        public string name { get; set; }

        public string version { get; set; }

        public int size { get; set; }

        public string create_time { get; set; }

        public ThirdUserInfoDto creator { get; set; }

        public ThirdUserInfoDto modifier { get; set; }

        public string modify_time { get; set; }
    }

    /// <summary>
    /// 文件版本及其权限（ECM 字段加创建人、修改人）
    /// </summary>
    public class ThirdFileRightDto
    {
        public string FileVerCode { get; set; }

        public string CreatorName { get; set; }

        public int CreateOperatorId { get; set; }

        public string CreateTime { get; set; }

        public int CreateType { get; set; }

        public int SubVerNum { get; set; }

        public int DirId { get; set; }

        public int FileVerNum { get; set; }

        public string FileVerExtName { get; set; }

        public int FileId { get; set; }

        public string FileRemark { get; set; }

        public int FileSize { get; set; }

        public int FileVerId { get; set; }

        public string FileName { get; set; }

        public int SecState { get; set; }

        public ThirdUserInfoDto creator { get; set; }

        public ThirdUserInfoDto modifier { get; set; }

        public string download_url { get; set; }

        public string modify_time { get; set; }
    }
}
