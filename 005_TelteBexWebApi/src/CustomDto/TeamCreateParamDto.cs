using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamCreateParamDto
    {
        public string TeamName { get; set; }

        public string TeamRemark { get; set; }

        public string PorcessRemark { get; set; }

        public int TeamSize { get; set; }

        public string ParentFolderId { get; set; } = "7";

        public int Secret { get; set; }

        public string TeamIcon { get; set; }

        public string TeamId { get; set; }

        public string BatchNo { get; set; }

        public string OprationUserId { get; set; }

        public string CreateUserAccount { get; set; }
    }

    public class TeamCreateResult
    {
        public int result { get; set; }

        public int teamId { get; set; }

        public bool? metadataStrategy { get; set; }

        public string teamIconTimestamp { get; set; }

        public TeamFolderDto folder { get; set; }

    }

    public class TeamCustomeResultDto<T>
    {
        public T data { get; set; }

        public string dataDescription { get; set; }

        public int result { get; set; }

        public string message { get; set; }
    }

    public class TeamEmpCreateParamDto
    {
        public string EcmTeamId { get; set; }

        public string UJson { get; set; }

        public string IJson { get; set; }

        public string DJson { get; set; }

        public string token { get; set; }
    }
}
