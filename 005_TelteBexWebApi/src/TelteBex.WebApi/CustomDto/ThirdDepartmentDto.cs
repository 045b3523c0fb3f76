namespace TelteBex.WebApi.CustomDto
{
    public class ThirdDepartmentDto
    {
        public string departmentName { get; set; }
        public string parent { get; set; }
        public string path { get; set; }
        public string parentCode { get; set; }
        public string createTime { get; set; }
        public string departmentCode { get; set; }
        public string memo { get; set; }
        public string updateTime { get; set; }
        public int sort { get; set; }
        public bool status { get; set; }
    }
}
