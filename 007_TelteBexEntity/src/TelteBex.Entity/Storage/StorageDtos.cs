using System;

namespace TelteBex.Entity
{
    /// <summary>
    /// 第三方部门
    /// </summary>
    public class StorageDepartmentDto
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public string Remark { get; set; }

        public string ThirdPartId { get; set; }

        public string DepartmentTicket { get; set; }

        public int Sort { get; set; }

        public DateTime CreateTime { get; set; }

        public bool? IsDelete { get; set; }
    }

    /// <summary>
    /// 第三方职位
    /// </summary>
    public class StoragePositionDto
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public string Remark { get; set; }

        public string ThirdPartId { get; set; }

        public int Sort { get; set; }

        public bool? IsDelete { get; set; }
    }
}
