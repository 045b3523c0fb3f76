/*
 * Defines the document stored in the search index under the alias orglog, with each property
 * mapped to a named index field. The operation time is kept as a string that the index parses as a
 * date in yyyy-MM-dd HH:mm:ss form, and the operation content is stored as a single unanalysed
 * keyword.
 */
using TelteBex.Elasticsearch;
using Nest;

namespace TelteBex.Core.SearchCore.Index
{
    /// <summary>
    /// 操作日志索引Entity
    /// </summary>
    [EntityIndexMetadata(Alias = "orglog")]
    public class Orglog : EntityIndex
    {
        [Text(Name = "id")]
        public string Id { get; set; }

        [Text(Name = "operatorName")]
        public string OperatorName { get; set; }

        /// <summary>
        /// Mapped as a long number, so operation types can be filtered or ranged numerically.
        /// </summary>
        [Number(NumberType.Long, Name = "operationType")]
        public long OperationType { get; set; }

        [Text(Name = "operatorId")]
        public string OperatorId { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        [Date(Name = "operationTime", Format = "yyyy-MM-dd HH:mm:ss")]
        public string OperationTime { get; set; }

        /// <summary>
        /// 操作内容
        /// </summary>
        [Keyword(Name = "operationContent")]
        public string OperationContent { get; set; }

        /// <summary>
        /// ip
        /// </summary>
        [Text(Name = "ip")]
        public string Ip { get; set; }

        [Text(Name = "account")]
        public string Account { get; set; }
    }
}
