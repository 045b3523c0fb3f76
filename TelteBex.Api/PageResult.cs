using System.Collections.Generic;

namespace TelteBex.Api
{
    /// <summary>
    /// 分页结果
    /// </summary>
    public class PageResult<T>
    {
        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public int TotalPage { get; set; }

        public int TotalRows { get; set; }

        public ICollection<T> Rows { get; set; }
    }

    /// <summary>
    /// 分页输入
    /// </summary>
    public class PageInputBase
    {
        public int PageNo { get; set; } = 1;

        public int PageSize { get; set; } = 20;
    }

    /// <summary>
    /// 分页集合
    /// </summary>
    public class PagedList<T> where T : new()
    {
        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public int TotalCount { get; set; }

        public int TotalPages { get; set; }

        public IEnumerable<T> Items { get; set; }
    }
}
