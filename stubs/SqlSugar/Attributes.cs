// Stand-in for SqlSugar (not served here): table and column mapping attributes.
using System;

namespace SqlSugar
{
    /// <summary>
    /// 实体对应的表名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SugarTable : Attribute
    {
        public SugarTable(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; }
    }

    /// <summary>
    /// 属性对应的列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        public string ColumnName { get; set; }
    }

    /// <summary>
    /// SQL 参数；输出参数执行后回写 Value
    /// </summary>
    public class SugarParameter
    {
        public SugarParameter(string name, object value, bool isOutput = false)
        {
            ParameterName = name;
            Value = value;
            IsOutput = isOutput;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }

        public bool IsOutput { get; set; }
    }

    public class SqlSugarException : Exception
    {
        public SqlSugarException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
