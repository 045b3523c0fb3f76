using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace FanWeiApiService
{


    // CODEGEN: 命名空间"http://webservice.hrm.weaver"的元素名称"subCompanyBean"以前没有生成。
    // 如果需要相同的序列化接口与旧版的序列化器或特定属性兼容，请考虑生成一个文档或参考公用语言运行时中的“XmlSerializer.GenerateSerializer”。

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DataContractAttribute(Name = "JobTitleBean", Namespace = "http://webservice.hrm.weaver")]
    public class JobTitleBean
    {

        private string _codeField;

        private string _departmentidField;

        private string _fullnameField;

        private string _jobcompetencyField;

        private string _jobdocField;

        private string _jobresponsibilityField;

        private string _jobtitleidField;

        private string _jobtitleremarkField;

        private string _lastChangdateField;

        private string _shortnameField;

        private string actionField;

        /// <remarks/>
        [DataMemberAttribute()]
        public string _code
        {
            get
            {
                return this._codeField;
            }
            set
            {
                this._codeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _departmentid
        {
            get
            {
                return this._departmentidField;
            }
            set
            {
                this._departmentidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _fullname
        {
            get
            {
                return this._fullnameField;
            }
            set
            {
                this._fullnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _jobcompetency
        {
            get
            {
                return this._jobcompetencyField;
            }
            set
            {
                this._jobcompetencyField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _jobdoc
        {
            get
            {
                return this._jobdocField;
            }
            set
            {
                this._jobdocField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _jobresponsibility
        {
            get
            {
                return this._jobresponsibilityField;
            }
            set
            {
                this._jobresponsibilityField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _jobtitleid
        {
            get
            {
                return this._jobtitleidField;
            }
            set
            {
                this._jobtitleidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _jobtitleremark
        {
            get
            {
                return this._jobtitleremarkField;
            }
            set
            {
                this._jobtitleremarkField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _lastChangdate
        {
            get
            {
                return this._lastChangdateField;
            }
            set
            {
                this._lastChangdateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _shortname
        {
            get
            {
                return this._shortnameField;
            }
            set
            {
                this._shortnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }
    }

    // CODEGEN: 命名空间"http://webservice.hrm.weaver"的元素名称"hrmSubCompany"以前没有生成。
    // 如果需要相同的序列化接口与旧版的序列化器或特定属性兼容，请考虑生成一个文档或参考公用语言运行时中的“XmlSerializer.GenerateSerializer”。

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DataContractAttribute(Name = "SubCompanyBean", Namespace = "http://webservice.hrm.weaver")]
    public class SubCompanyBean
    {

        private string _canceledField;

        private string _codeField;

        private string _fullnameField;

        private string _shortnameField;

        private string _showorderField;

        private string _subcompanyidField;

        private string _supsubcompanyidField;

        private string _websiteField;

        private string actionField;

        private string lastChangdateField;

        /// <remarks/>
        [DataMemberAttribute()]
        public string _canceled
        {
            get
            {
                return this._canceledField;
            }
            set
            {
                this._canceledField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _code
        {
            get
            {
                return this._codeField;
            }
            set
            {
                this._codeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _fullname
        {
            get
            {
                return this._fullnameField;
            }
            set
            {
                this._fullnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _shortname
        {
            get
            {
                return this._shortnameField;
            }
            set
            {
                this._shortnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _showorder
        {
            get
            {
                return this._showorderField;
            }
            set
            {
                this._showorderField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _subcompanyid
        {
            get
            {
                return this._subcompanyidField;
            }
            set
            {
                this._subcompanyidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _supsubcompanyid
        {
            get
            {
                return this._supsubcompanyidField;
            }
            set
            {
                this._supsubcompanyidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _website
        {
            get
            {
                return this._websiteField;
            }
            set
            {
                this._websiteField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string lastChangdate
        {
            get
            {
                return this.lastChangdateField;
            }
            set
            {
                this.lastChangdateField = value;
            }
        }
    }

    // CODEGEN: 命名空间"http://webservice.hrm.weaver"的元素名称"hrmresource"以前没有生成。
    // 如果需要相同的序列化接口与旧版的序列化器或特定属性兼容，请考虑生成一个文档或参考公用语言运行时中的“XmlSerializer.GenerateSerializer”。

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DataContractAttribute(Name = "UserBean", Namespace = "http://webservice.hrm.weaver")]
    public class UserBean
    {

        private int accounttypeField;

        private string assistantidField;

        private string bememberdateField;

        private string bepartydateField;

        private string birthdayField;

        private string certificatenumField;

        private string createdateField;

        private string degreeField;

        private string departmentcodeField;

        private string departmentidField;

        private string departmentnameField;

        private float dsporderField;

        private string educationlevelField;

        private string emailField;

        private string enddateField;

        private string faxField;

        private string folkField;

        private string healthinfoField;

        private string heightField;

        private string homeaddressField;

        private string islabouunionField;

        private string jobactivitydescField;

        private string jobactivityidField;

        private string jobcallField;

        private string jobgroupidField;

        private string joblevelField;

        private string jobtitleField;

        private string lastChangdateField;

        private string lastnameField;

        private string locationidField;

        private string loginidField;

        private string manageridField;

        private string maritalstatusField;

        private string mobileField;

        private string mobilecallField;

        private string nativeplaceField;

        private string passwordField;

        private string policyField;

        private string regresidentplaceField;

        private string residentplaceField;

        private string seclevelField;

        private string sexField;

        private string startdateField;

        private string statusField;

        private string subcompanycodeField;

        private string subcompanyid1Field;

        private string subcompanynameField;

        private string systemlanguageField;

        private string telephoneField;

        private string tempresidentnumberField;

        private int useridField;

        private string weightField;

        private string workcodeField;

        private string workroomField;

        /// <remarks/>
        [DataMemberAttribute()]
        public int accounttype
        {
            get
            {
                return this.accounttypeField;
            }
            set
            {
                this.accounttypeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string assistantid
        {
            get
            {
                return this.assistantidField;
            }
            set
            {
                this.assistantidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string bememberdate
        {
            get
            {
                return this.bememberdateField;
            }
            set
            {
                this.bememberdateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string bepartydate
        {
            get
            {
                return this.bepartydateField;
            }
            set
            {
                this.bepartydateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string birthday
        {
            get
            {
                return this.birthdayField;
            }
            set
            {
                this.birthdayField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string certificatenum
        {
            get
            {
                return this.certificatenumField;
            }
            set
            {
                this.certificatenumField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string createdate
        {
            get
            {
                return this.createdateField;
            }
            set
            {
                this.createdateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string degree
        {
            get
            {
                return this.degreeField;
            }
            set
            {
                this.degreeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string departmentcode
        {
            get
            {
                return this.departmentcodeField;
            }
            set
            {
                this.departmentcodeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string departmentid
        {
            get
            {
                return this.departmentidField;
            }
            set
            {
                this.departmentidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string departmentname
        {
            get
            {
                return this.departmentnameField;
            }
            set
            {
                this.departmentnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public float dsporder
        {
            get
            {
                return this.dsporderField;
            }
            set
            {
                this.dsporderField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string educationlevel
        {
            get
            {
                return this.educationlevelField;
            }
            set
            {
                this.educationlevelField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string enddate
        {
            get
            {
                return this.enddateField;
            }
            set
            {
                this.enddateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string fax
        {
            get
            {
                return this.faxField;
            }
            set
            {
                this.faxField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string folk
        {
            get
            {
                return this.folkField;
            }
            set
            {
                this.folkField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string healthinfo
        {
            get
            {
                return this.healthinfoField;
            }
            set
            {
                this.healthinfoField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string height
        {
            get
            {
                return this.heightField;
            }
            set
            {
                this.heightField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string homeaddress
        {
            get
            {
                return this.homeaddressField;
            }
            set
            {
                this.homeaddressField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string islabouunion
        {
            get
            {
                return this.islabouunionField;
            }
            set
            {
                this.islabouunionField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string jobactivitydesc
        {
            get
            {
                return this.jobactivitydescField;
            }
            set
            {
                this.jobactivitydescField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string jobactivityid
        {
            get
            {
                return this.jobactivityidField;
            }
            set
            {
                this.jobactivityidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string jobcall
        {
            get
            {
                return this.jobcallField;
            }
            set
            {
                this.jobcallField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string jobgroupid
        {
            get
            {
                return this.jobgroupidField;
            }
            set
            {
                this.jobgroupidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string joblevel
        {
            get
            {
                return this.joblevelField;
            }
            set
            {
                this.joblevelField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string jobtitle
        {
            get
            {
                return this.jobtitleField;
            }
            set
            {
                this.jobtitleField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string lastChangdate
        {
            get
            {
                return this.lastChangdateField;
            }
            set
            {
                this.lastChangdateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string lastname
        {
            get
            {
                return this.lastnameField;
            }
            set
            {
                this.lastnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string locationid
        {
            get
            {
                return this.locationidField;
            }
            set
            {
                this.locationidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string loginid
        {
            get
            {
                return this.loginidField;
            }
            set
            {
                this.loginidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string managerid
        {
            get
            {
                return this.manageridField;
            }
            set
            {
                this.manageridField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string maritalstatus
        {
            get
            {
                return this.maritalstatusField;
            }
            set
            {
                this.maritalstatusField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string mobile
        {
            get
            {
                return this.mobileField;
            }
            set
            {
                this.mobileField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string mobilecall
        {
            get
            {
                return this.mobilecallField;
            }
            set
            {
                this.mobilecallField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string nativeplace
        {
            get
            {
                return this.nativeplaceField;
            }
            set
            {
                this.nativeplaceField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string policy
        {
            get
            {
                return this.policyField;
            }
            set
            {
                this.policyField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string regresidentplace
        {
            get
            {
                return this.regresidentplaceField;
            }
            set
            {
                this.regresidentplaceField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string residentplace
        {
            get
            {
                return this.residentplaceField;
            }
            set
            {
                this.residentplaceField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string seclevel
        {
            get
            {
                return this.seclevelField;
            }
            set
            {
                this.seclevelField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string sex
        {
            get
            {
                return this.sexField;
            }
            set
            {
                this.sexField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string startdate
        {
            get
            {
                return this.startdateField;
            }
            set
            {
                this.startdateField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string subcompanycode
        {
            get
            {
                return this.subcompanycodeField;
            }
            set
            {
                this.subcompanycodeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string subcompanyid1
        {
            get
            {
                return this.subcompanyid1Field;
            }
            set
            {
                this.subcompanyid1Field = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string subcompanyname
        {
            get
            {
                return this.subcompanynameField;
            }
            set
            {
                this.subcompanynameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string systemlanguage
        {
            get
            {
                return this.systemlanguageField;
            }
            set
            {
                this.systemlanguageField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string telephone
        {
            get
            {
                return this.telephoneField;
            }
            set
            {
                this.telephoneField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string tempresidentnumber
        {
            get
            {
                return this.tempresidentnumberField;
            }
            set
            {
                this.tempresidentnumberField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public int userid
        {
            get
            {
                return this.useridField;
            }
            set
            {
                this.useridField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string weight
        {
            get
            {
                return this.weightField;
            }
            set
            {
                this.weightField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string workcode
        {
            get
            {
                return this.workcodeField;
            }
            set
            {
                this.workcodeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string workroom
        {
            get
            {
                return this.workroomField;
            }
            set
            {
                this.workroomField = value;
            }
        }
    }
    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DataContractAttribute(Name = "DepartmentBean", Namespace = "http://webservice.hrm.weaver")]
    public class DepartmentBean
    {

        private string _canceledField;

        private string _codeField;

        private string _departmentidField;

        private string _fullnameField;

        private string _shortnameField;

        private string _showorderField;

        private string _subcompanyidField;

        private string _supdepartmentidField;

        private string actionField;

        private string lastChangdateField;

        /// <remarks/>
        [DataMemberAttribute()]
        public string _canceled
        {
            get
            {
                return this._canceledField;
            }
            set
            {
                this._canceledField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _code
        {
            get
            {
                return this._codeField;
            }
            set
            {
                this._codeField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _departmentid
        {
            get
            {
                return this._departmentidField;
            }
            set
            {
                this._departmentidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _fullname
        {
            get
            {
                return this._fullnameField;
            }
            set
            {
                this._fullnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _shortname
        {
            get
            {
                return this._shortnameField;
            }
            set
            {
                this._shortnameField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _showorder
        {
            get
            {
                return this._showorderField;
            }
            set
            {
                this._showorderField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _subcompanyid
        {
            get
            {
                return this._subcompanyidField;
            }
            set
            {
                this._subcompanyidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string _supdepartmentid
        {
            get
            {
                return this._supdepartmentidField;
            }
            set
            {
                this._supdepartmentidField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }

        /// <remarks/>
        [DataMemberAttribute()]
        public string lastChangdate
        {
            get
            {
                return this.lastChangdateField;
            }
            set
            {
                this.lastChangdateField = value;
            }
        }
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [ServiceContract(Namespace = "http://webservice.hrm.weaver")]
    public interface HrmServicePortType
    {

        // CODEGEN: 消息HrmServicePortType_changeUserPassword_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "changeUserPassword", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<bool> changeUserPasswordAsync(string in0, string in1, string in2);

        // CODEGEN: 消息HrmServicePortType_getHrmJobTitleInfoXML_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmJobTitleInfoXML", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmJobTitleInfoXMLAsync(string in0, string in1, string in2);

        [OperationContractAttribute(Action = "checkInvokeClient", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> checkInvokeClientAsync();

        // CODEGEN: 消息HrmServicePortType_getDepartmentInfoWithPage_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getDepartmentInfoWithPage", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getDepartmentInfoWithPageAsync(string in0);

        // CODEGEN: 消息HrmServicePortType_getHrmDepartmentInfoXML_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmDepartmentInfoXML_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmDepartmentInfoXML", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmDepartmentInfoXMLAsync(string in0, string in1);

        // CODEGEN: 消息HrmServicePortType_SynSubCompany_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_SynSubCompany_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "SynSubCompany", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> SynSubCompanyAsync(string in0, string in1);

        // CODEGEN: 消息HrmServicePortType_getHrmJobTitleInfo_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmJobTitleInfo", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<JobTitleBean[]> getHrmJobTitleInfoAsync(string in0, string in1, string in2);

        // CODEGEN: 消息HrmServicePortType_getHrmSubcompanyInfo_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmSubcompanyInfo", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<SubCompanyBean[]> getHrmSubcompanyInfoAsync(string in0);

        [OperationContractAttribute(Action = "getOneUserInfo", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getOneUserInfoAsync(string in0);

        [OperationContractAttribute(Action = "SynDepartment", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> SynDepartmentAsync(string in0, string in1);

        // CODEGEN: 消息HrmServicePortType_getUseridByWorkcode_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getUseridByWorkcode", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getUseridByWorkcodeAsync(string in0);

        // CODEGEN: 消息HrmServicePortType_getHrmUserInfo_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfo_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfo_InputMessage参数in2的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfo_InputMessage参数in3的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfo_InputMessage参数in4的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfo_InputMessage参数in5的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmUserInfo", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<UserBean[]> getHrmUserInfoAsync(string in0, string in1, string in2, string in3, string in4, string in5);

        // CODEGEN: 消息HrmServicePortType_checkUser_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_checkUser_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_checkUser_InputMessage参数in2的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "checkUser", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<bool> checkUserAsync(string in0, string in1, string in2);

        // CODEGEN: 消息HrmServicePortType_getJobtitleInfoWithPage_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getJobtitleInfoWithPage", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getJobtitleInfoWithPageAsync(string in0);

        // CODEGEN: 消息HrmServicePortType_SynHrmResource_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_SynHrmResource_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "SynHrmResource", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> SynHrmResourceAsync(string in0, string in1);

        [OperationContractAttribute(Action = "getHrmUserImage", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmUserImageAsync(string in0, string in1, string in2, string in3);

        // CODEGEN: 消息HrmServicePortType_sycHrmUserImage_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_sycHrmUserImage_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "sycHrmUserImage", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> sycHrmUserImageAsync(string in0, string in1); 

        // CODEGEN: 消息HrmServicePortType_getHrmDepartmentInfo_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmDepartmentInfo_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmDepartmentInfo", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<DepartmentBean[]> getHrmDepartmentInfoAsync(string in0, string in1);

        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoWithPage_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmUserInfoWithPage", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmUserInfoWithPageAsync(string in0);

        // CODEGEN: 消息HrmServicePortType_getHrmSubcompanyInfoWithPage_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmSubcompanyInfoWithPage", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmSubcompanyInfoWithPageAsync(string in0);

        [OperationContractAttribute(Action = "SynJobtitle", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> SynJobtitleAsync(string in0, string in1);

        // CODEGEN: 消息HrmServicePortType_getHrmSubcompanyInfoXML_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmSubcompanyInfoXML", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmSubcompanyInfoXMLAsync(string in0);

        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoXML_InputMessage参数in0的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoXML_InputMessage参数in1的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoXML_InputMessage参数in2的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoXML_InputMessage参数in3的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoXML_InputMessage参数in4的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        // CODEGEN: 消息HrmServicePortType_getHrmUserInfoXML_InputMessage参数in5的属性名称Item发生了特性模式的代码生成冲突。
        // XmlSerializer不支持具有相同名称，但在不同命名空间中具有不同类型的多个成员的消息部分。
        [OperationContractAttribute(Action = "getHrmUserInfoXML", ReplyAction = "*")]
        [XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<string> getHrmUserInfoXMLAsync(string in0, string in1, string in2, string in3, string in4, string in5);
    }

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    public class HrmServicePortTypeClient : System.ServiceModel.ClientBase<HrmServicePortType>, HrmServicePortType
    {

        public HrmServicePortTypeClient() :
                base(HrmServicePortTypeClient.GetDefaultBinding(), HrmServicePortTypeClient.GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.HrmServiceHttpPort.ToString();
        }

        public HrmServicePortTypeClient(EndpointConfiguration endpointConfiguration) :
                base(HrmServicePortTypeClient.GetBindingForEndpoint(endpointConfiguration), HrmServicePortTypeClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public HrmServicePortTypeClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
                base(HrmServicePortTypeClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
            if (this.Endpoint.Address.Uri.Scheme == System.Uri.UriSchemeHttps)
            {
                ((System.ServiceModel.BasicHttpBinding)this.Endpoint.Binding).Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
            }
        }

        public HrmServicePortTypeClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) :
                base(HrmServicePortTypeClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public HrmServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public System.Threading.Tasks.Task<bool> changeUserPasswordAsync(string in0, string in1, string in2)
        {
            return base.Channel.changeUserPasswordAsync(in0, in1, in2);
        }

        public System.Threading.Tasks.Task<string> getHrmJobTitleInfoXMLAsync(string in0, string in1, string in2)
        {
            return base.Channel.getHrmJobTitleInfoXMLAsync(in0, in1, in2);
        }

        public System.Threading.Tasks.Task<string> checkInvokeClientAsync()
        {
            return base.Channel.checkInvokeClientAsync();
        }

        public System.Threading.Tasks.Task<string> getDepartmentInfoWithPageAsync(string in0)
        {
            return base.Channel.getDepartmentInfoWithPageAsync(in0);
        }

        public System.Threading.Tasks.Task<string> getHrmDepartmentInfoXMLAsync(string in0, string in1)
        {
            return base.Channel.getHrmDepartmentInfoXMLAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<string> SynSubCompanyAsync(string in0, string in1)
        {
            return base.Channel.SynSubCompanyAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<JobTitleBean[]> getHrmJobTitleInfoAsync(string in0, string in1, string in2)
        {
            return base.Channel.getHrmJobTitleInfoAsync(in0, in1, in2);
        }

        public System.Threading.Tasks.Task<SubCompanyBean[]> getHrmSubcompanyInfoAsync(string in0)
        {
            return base.Channel.getHrmSubcompanyInfoAsync(in0);
        }

        public System.Threading.Tasks.Task<string> getOneUserInfoAsync(string in0)
        {
            return base.Channel.getOneUserInfoAsync(in0);
        }

        public System.Threading.Tasks.Task<string> SynDepartmentAsync(string in0, string in1)
        {
            return base.Channel.SynDepartmentAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<string> getUseridByWorkcodeAsync(string in0)
        {
            return base.Channel.getUseridByWorkcodeAsync(in0);
        }

        public System.Threading.Tasks.Task<UserBean[]> getHrmUserInfoAsync(string in0, string in1, string in2, string in3, string in4, string in5)
        {
            return base.Channel.getHrmUserInfoAsync(in0, in1, in2, in3, in4, in5);
        }

        public System.Threading.Tasks.Task<bool> checkUserAsync(string in0, string in1, string in2)
        {
            return base.Channel.checkUserAsync(in0, in1, in2);
        }

        public System.Threading.Tasks.Task<string> getJobtitleInfoWithPageAsync(string in0)
        {
            return base.Channel.getJobtitleInfoWithPageAsync(in0);
        }

        public System.Threading.Tasks.Task<string> SynHrmResourceAsync(string in0, string in1)
        {
            return base.Channel.SynHrmResourceAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<string> getHrmUserImageAsync(string in0, string in1, string in2, string in3)
        {
            return base.Channel.getHrmUserImageAsync(in0, in1, in2, in3);
        }

        public System.Threading.Tasks.Task<string> sycHrmUserImageAsync(string in0, string in1)
        {
            return base.Channel.sycHrmUserImageAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<DepartmentBean[]> getHrmDepartmentInfoAsync(string in0, string in1)
        {
            return base.Channel.getHrmDepartmentInfoAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<string> getHrmUserInfoWithPageAsync(string in0)
        {
            return base.Channel.getHrmUserInfoWithPageAsync(in0);
        }

        public System.Threading.Tasks.Task<string> getHrmSubcompanyInfoWithPageAsync(string in0)
        {
            return base.Channel.getHrmSubcompanyInfoWithPageAsync(in0);
        }

        public System.Threading.Tasks.Task<string> SynJobtitleAsync(string in0, string in1)
        {
            return base.Channel.SynJobtitleAsync(in0, in1);
        }

        public System.Threading.Tasks.Task<string> getHrmSubcompanyInfoXMLAsync(string in0)
        {
            return base.Channel.getHrmSubcompanyInfoXMLAsync(in0);
        }

        public System.Threading.Tasks.Task<string> getHrmUserInfoXMLAsync(string in0, string in1, string in2, string in3, string in4, string in5)
        {
            return base.Channel.getHrmUserInfoXMLAsync(in0, in1, in2, in3, in4, in5);
        }

        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null),
                                                                 new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        public virtual System.Threading.Tasks.Task CloseAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null),
                                                                 new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }

        public enum EndpointConfiguration
        {

            HrmServiceHttpPort,
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.HrmServiceHttpPort))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("找不到名称为“{0}”的终结点。", endpointConfiguration));
        }

        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.HrmServiceHttpPort))
            {
                return new System.ServiceModel.EndpointAddress("http://192.168.253.250:8080/services/HrmService");
            }
            throw new System.InvalidOperationException(string.Format("找不到名称为“{0}”的终结点。", endpointConfiguration));
        }

        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return HrmServicePortTypeClient.GetBindingForEndpoint(EndpointConfiguration.HrmServiceHttpPort);
        }

        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return HrmServicePortTypeClient.GetEndpointAddress(EndpointConfiguration.HrmServiceHttpPort);
        }
    }
}
