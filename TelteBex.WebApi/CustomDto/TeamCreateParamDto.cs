/*
 * Holds the models for team creation. TeamCreateParamDto has two field sets. The PascalCase set
 * holds team details such as name, remark, size, parent folder, secrecy, icon, batch and operator.
 * The lowercase set serves the team-creation call named below and adds a creator account, a
 * third-party user reference and the member accounts. TeamCreateResult and TeamCustomeResultDto<T>
 * hold results, and TeamEmpCreateParamDto carries a team id, three JSON strings and a token.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamCreateParamDto
    {
        public string TeamName { get; set; }

        public string TeamRemark { get; set; }

        public string PorcessRemark { get; set; }

        public int TeamSize { get; set; }

        /// <summary>
        /// ParentFolderId starts as the string "7" and keeps it when the caller leaves the field
        /// unset. Because the value is a string, it is not checked to be numeric.
        /// </summary>
        public string ParentFolderId { get; set; } = "7";

        public int Secret { get; set; }

        public string TeamIcon { get; set; }

        public string TeamId { get; set; }

        public string BatchNo { get; set; }

        public string OprationUserId { get; set; }

        public string CreateUserAccount { get; set; }

        /// <summary>
        /// 以下为 /docking/api/createteam（ECM TeamManager.CreateTeam）的参数
        /// </summary>
        public string name { get; set; }

        public string category { get; set; }

        public string token { get; set; }

        public string context { get; set; }

        public string thirdTag { get; set; }

        /// <summary>
        /// 创建人账号
        /// </summary>
        public string account { get; set; }

        public ThirdUserRefDto thirduser { get; set; }

        /// <summary>
        /// 成员账号
        /// </summary>
        public List<string> users { get; set; }
    }

    /// <summary>
    /// 创建团队的第三方用户
    /// </summary>
    public class ThirdUserRefDto
    {
        public string thirduid { get; set; }

        public string username { get; set; }
    }

    public class TeamCreateResult
    {
        public int result { get; set; }

        /// <summary>
        /// teamId is an int, while the data string below carries the id returned by the create
        /// call, so a team id may arrive in either field.
        /// </summary>
        public int teamId { get; set; }

        public bool? metadataStrategy { get; set; }

        public string teamIconTimestamp { get; set; }

        public TeamFolderDto folder { get; set; }

        /// <summary>
        /// TeamManager.CreateTeam 返回的团队ID
        /// </summary>
        public string data { get; set; }

    }

    public class TeamCustomeResultDto<T>
    {
        public T data { get; set; }

        public string dataDescription { get; set; }

        /// <summary>
        /// The class holds two status pairs, result with message and status with msg. A
        /// deserialized reply fills only the keys it contains, and the rest keep their defaults of
        /// 0 or null.
        /// </summary>
        public int result { get; set; }

        public string message { get; set; }

        /// <summary>
        /// ECM 第三方接口（/v2/thirdparty）的状态，0 为成功
        /// </summary>
        public int status { get; set; }

        public string msg { get; set; }
    }

    public class TeamEmpCreateParamDto
    {
        public string EcmTeamId { get; set; }

        /// <summary>
        /// UJson, IJson and DJson are raw JSON strings, and nothing in this class parses or
        /// validates them.
        /// </summary>
        public string UJson { get; set; }

        public string IJson { get; set; }

        public string DJson { get; set; }

        public string token { get; set; }
    }
}
