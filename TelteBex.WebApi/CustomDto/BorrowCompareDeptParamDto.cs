/*
 * Holds a request and a nested result shape. The request is a token, a file id, a user department
 * id and a document type. The result is a typed record with its form definition and a list of
 * attributes, each paired with a control model and that control's settings list. Property names
 * already begin in lowercase, so they serialize the same with or without a camel-case naming
 * policy.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.CustomDto
{
    public class BorrowCompareDeptInfoDto
    {
        public string typeId { get; set; }

        public string typeName { get; set; }

        public string typeDescription { get; set; }

        public string mapId { get; set; }

        public string metaRecordId { get; set; }

        public FormModel formModel { get; set; }

        public List<MetaAttrModel> metaAttrList { get; set; }
    }

    public class FormModel
    {
        public string id { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public int formVer { get; set; }

        public string formSettingId { get; set; }

        public string groupId { get; set; }

        public string connStringKey { get; set; }

        public int dataSourceType { get; set; }

        public string tableName { get; set; }

        public string primaryKey { get; set; }

        public string creator { get; set; }

        public string createTime { get; set; }
    }

    public class MetaAttrModel
    {
        public string attrId { get; set; }

        public string attrName { get; set; }

        public string attrValue { get; set; }

        public ControlModel controlModel { get; set; }
    }

    public class ControlModel
    {
        public string id { get; set; }

        public string controlId { get; set; }

        public string controlType { get; set; }

        public string name { get; set; }

        public string filedName { get; set; }

        public string controlValue1 { get; set; }

        public string controlValue2 { get; set; }

        public List<PropertyInfo> setting { get; set; }
    }

    /// <summary>
    /// This class shares its name with System.Reflection.PropertyInfo, so a file that imports both
    /// namespaces must qualify one of them.
    /// </summary>
    public class PropertyInfo
    {
        public string name { get; set; }

        public string id { get; set; }

        public string value { get; set; }
    }

    public class BorrowCompareDeptParamDto
    {
        public string token { get; set; }

        public string fileId { get; set; }

        public string userDeptId { get; set; }

        /// <summary>
        /// docType starts at 2 and keeps that value when the bound payload leaves it out.
        /// </summary>
        public int docType { get; set; } = 2;
    }
}
