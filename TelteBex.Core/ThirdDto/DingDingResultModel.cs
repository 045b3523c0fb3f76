/*
 * Groups nested classes that mirror DingTalk API JSON replies, with property names equal to the
 * JSON keys so they bind without attributes. Five wrapper types share errcode, errmsg and
 * request_id and carry their payload in result: department detail twice, user id list, user detail
 * and child department ids. The outer class only groups these types and has no members of its own.
 */
using System.Collections.Generic;

namespace TelteBex.Core.ThirdDto
{
    public class DingDingResultModel
    {
        public class dingTokenRes
        {
            /// <summary>
            /// Token reply with the access token and its expires_in lifetime as returned; errcode
            /// and errmsg report the outcome, and unlike the result wrappers below there is no
            /// request_id.
            /// </summary>
            public string access_token { get; set; }
            public int expires_in { get; set; }
            public string errmsg { get; set; }
            public int errcode { get; set; }
        }

        /// <summary>
        /// 部门信息
        /// </summary>
        public class deptInfo
        {
            /// <summary>
            /// Department payload whose flags such as outer_dept, hide_dept and auto_add_user are
            /// booleans, while DeptDetailData below types the same keys as strings, so the two
            /// classes are not interchangeable for one response.
            /// </summary>
            public List<int> dept_permits { get; set; }
            public List<string> outer_permit_users { get; set; }
            public bool outer_dept { get; set; }
            public bool group_contain_sub_dept { get; set; }
            public string dept_group_chat_id { get; set; }
            public string org_dept_owner { get; set; }
            public bool auto_add_user { get; set; }
            public bool auto_approve_apply { get; set; }
            public string brief { get; set; }
            /// <summary>
            /// Parent department id, typed int like dept_id, so a department tree can be linked by
            /// matching the two values.
            /// </summary>
            public int parent_id { get; set; }
            public bool hide_dept { get; set; }
            public string name { get; set; }
            public List<int> outer_permit_depts { get; set; }
            public List<string> user_permits { get; set; }
            public int dept_id { get; set; }
            public bool create_dept_group { get; set; }
            public int order { get; set; }
        }
        /// <summary>
        /// 钉钉部门对象
        /// </summary>
        public class DingTalkDeptInfo
        {
            /// <summary>
            /// Wrapper whose result holds one deptInfo; errcode and errmsg give the call outcome
            /// and request_id identifies the request.
            /// </summary>
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public deptInfo result { get; set; }
            public string request_id { get; set; }
        }

        public class userIdList
        {
            /// <summary>
            /// User ids as strings, the same type as the userid field of userDetail.
            /// </summary>
            public List<string> userid_list { get; set; }
        }

        public class userIdModel
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public userIdList result { get; set; }
            public string request_id { get; set; }
        }

        public class dingUserDetailModel
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public userDetail result { get; set; }
            public string request_id { get; set; }
        }

        public class UnionEmpMapListItem
        {
            /// <summary>
            /// Pairs a corpId with the userid the person has in that corporation.
            /// </summary>
            public string corpId { get; set; }
            public string userid { get; set; }
        }

        public class UnionEmpExt
        {
            public string corpId { get; set; }
            public string userid { get; set; }
            /// <summary>
            /// List of corp and user id pairs linked to this employee, beside the corpId and userid
            /// held at this level.
            /// </summary>
            public List<UnionEmpMapListItem> unionEmpMapList { get; set; }
        }
        public class Role_listItem
        {
            public string group_name { get; set; }
            /// <summary>
            /// Role id kept as long, wider than the int used for department ids.
            /// </summary>
            public long id { get; set; }
            public string name { get; set; }
        }
        public class Dept_order_listItem
        {
            public int dept_id { get; set; }
            /// <summary>
            /// Order value per department, held as long while dept_id stays int.
            /// </summary>
            public long order { get; set; }
        }
        public class Leader_in_deptItem
        {
            public int dept_id { get; set; }
            /// <summary>
            /// One entry per department id saying whether the user leads that department.
            /// </summary>
            public bool leader { get; set; }
        }

        /// <summary>
        /// 用户详情
        /// </summary>
        public class userDetail
        {
            public string extension { get; set; }
            public string unionid { get; set; }
            public bool boss { get; set; }
            public UnionEmpExt unionEmpExt { get; set; }
            public List<Role_listItem> role_list { get; set; }
            public bool admin { get; set; }
            public string remark { get; set; }
            public string title { get; set; }
            /// <summary>
            /// Kept as a plain long number rather than a date type, so any conversion happens in
            /// the code that reads it.
            /// </summary>
            public long hired_date { get; set; }
            public string userid { get; set; }
            public string work_place { get; set; }
            public List<Dept_order_listItem> dept_order_list { get; set; }
            public bool real_authed { get; set; }
            /// <summary>
            /// Department ids of the user as ints, the same type as dept_id in deptInfo.
            /// </summary>
            public List<int> dept_id_list { get; set; }
            public string job_number { get; set; }
            public string email { get; set; }
            public List<Leader_in_deptItem> leader_in_dept { get; set; }
            public string manager_userid { get; set; }
            public string mobile { get; set; }
            public bool active { get; set; }
            public string telephone { get; set; }
            public string avatar { get; set; }
            public bool hide_mobile { get; set; }
            public bool senior { get; set; }
            public string name { get; set; }
            public string state_code { get; set; }
        }

        public class childrenIdModel
        {
            /// <summary>
            /// Child department ids as ints, the same type as dept_id in deptInfo, so they can be
            /// used again as department ids.
            /// </summary>
            public List<int> dept_id_list { get; set; }
        }
        public class DingTalkChildrenDeptIdResult
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public childrenIdModel result { get; set; }
            public string request_id { get; set; }
        }

        public class DeptDetailData
        {
            /// <summary>
            /// Detail payload close to deptInfo but without brief and auto_approve_apply.
            /// </summary>
            public List<int> dept_permits { get; set; }
            public List<string> outer_permit_users { get; set; }
            public bool outer_dept { get; set; }
            public bool group_contain_sub_dept { get; set; }
            public string dept_group_chat_id { get; set; }
            public string org_dept_owner { get; set; }
            /// <summary>
            /// Typed as string here but bool in deptInfo, as are hide_dept and create_dept_group,
            /// so these values are compared as text.
            /// </summary>
            public string auto_add_user { get; set; }
            public int parent_id { get; set; }
            public string hide_dept { get; set; }
            public string name { get; set; }
            public List<int> outer_permit_depts { get; set; }
            public List<string> user_permits { get; set; }
            public int dept_id { get; set; }
            public string create_dept_group { get; set; }
            public int order { get; set; }
        }

        public class DeptDetailResultModel
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public DeptDetailData result { get; set; }
            public string request_id { get; set; }
        }

        public class Auth_org_scopes
        {
            /// <summary>
            /// User ids and department ids in the authorised scope, both as strings even though
            /// department ids are ints elsewhere in this class.
            /// </summary>
            public List<string> authed_user { get; set; }
            public List<string> authed_dept { get; set; }
        }
        public class DingtalkAuthScopeResult
        {
            public int errcode { get; set; }
            /// <summary>
            /// Field name lists returned next to the scope; like dingTokenRes this reply has
            /// errcode and errmsg but no request_id.
            /// </summary>
            public List<string> condition_field { get; set; }
            public string errmsg { get; set; }
            public List<string> auth_user_field { get; set; }
            public Auth_org_scopes auth_org_scopes { get; set; }
        }
    }
}
