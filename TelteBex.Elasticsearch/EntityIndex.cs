/*
 * Base classes for documents stored in Elasticsearch. Attributes on the properties fix the field
 * names and types that AutoMap uses when SearchEngine creates an index. IdProperty picks the
 * property that becomes the document id. EntityIndexMetadataAttribute on a concrete type gives the
 * alias that SearchEngine reads and writes.
 */
using TelteBex.Extensions;
using Nest;

namespace TelteBex.Elasticsearch
{
    [ElasticsearchType]
    public class EntityIndex
    {
        /// <summary>
        /// Reads the attribute from the runtime type of the instance. SearchEngine looks it up on
        /// the generic type argument instead, so the two can differ when a derived object is
        /// handled as its base type.
        /// </summary>
        public virtual EntityIndexMetadataAttribute GetEntityIndexMetadata()
        {
            return this.GetType().GetAttribute<EntityIndexMetadataAttribute>();
        }
    }

    /// <summary>
    /// 带ID的实体索引
    /// </summary>
    [ElasticsearchType(IdProperty = nameof(Id))]
    public class EntityIndexHasId : EntityIndex
    {
        [Keyword(Name = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// 带审计字段的实体索引
    /// </summary>
    [ElasticsearchType]
    public class EntityIndexHasAudit : EntityIndex
    {
        [Date(Name = "created_time")]
        public virtual System.DateTime? CreatedTime { get; set; }

        [Date(Name = "updated_time")]
        public virtual System.DateTime? UpdatedTime { get; set; }

        [Number(Name = "created_user_id")]
        public virtual long? CreatedUserId { get; set; }

        [Keyword(Name = "created_user_name")]
        public virtual string CreatedUserName { get; set; }

        [Number(Name = "updated_user_id")]
        public virtual long? UpdatedUserId { get; set; }

        [Keyword(Name = "updated_user_name")]
        public virtual string UpdatedUserName { get; set; }
    }

    /// <summary>
    /// 带ID和审计字段的实体索引
    /// </summary>
    [ElasticsearchType(IdProperty = nameof(Id))]
    public class FullEntityIndex : EntityIndex
    {
        /// <summary>
        /// Carries the same id and audit fields as the two classes above, with identical field
        /// names, because a class can derive from only one of them.
        /// </summary>
        [Keyword(Name = "id")]
        public string Id { get; set; }

        [Date(Name = "created_time")]
        public virtual System.DateTime? CreatedTime { get; set; }

        [Date(Name = "updated_time")]
        public virtual System.DateTime? UpdatedTime { get; set; }

        [Number(Name = "created_user_id")]
        public virtual long? CreatedUserId { get; set; }

        [Keyword(Name = "created_user_name")]
        public virtual string CreatedUserName { get; set; }

        [Number(Name = "updated_user_id")]
        public virtual long? UpdatedUserId { get; set; }

        [Keyword(Name = "updated_user_name")]
        public virtual string UpdatedUserName { get; set; }
    }


    /// <summary>
    /// 实体索引元数据，如果Alias 设置为实体名字的复数形式
    /// </summary>
    public class EntityIndexMetadataAttribute : System.Attribute
    {
        /// <summary>
        /// SearchEngine uses this as the index name and as the alias that every read and write goes
        /// through.
        /// </summary>
        public string Alias { get; set; }

        public string EntityType { get; set; } = "_doc";
    }
}
