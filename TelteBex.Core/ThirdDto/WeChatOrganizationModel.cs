/*
 * Groups nested classes mirroring WeChat contact replies: a user list and a department list, each
 * carrying an int errcode and an errmsg. The nested deptInfo here is a different type from
 * DingDingResultModel.deptInfo despite the shared name, and each resolves through its own outer
 * class.
 */
using System.Collections.Generic;

namespace TelteBex.Core.ThirdDto
{
    public class WeChatOrganizationModel
    {
        /// <summary>
        /// Wraps a single string value and is shared by AttrsItem and External_attrItem.
        /// </summary>
        public class Text
        {
            public string value { get; set; }
        }

        public class AttrsItem
        {
            public int type { get; set; }
            public string name { get; set; }
            public Text text { get; set; }
        }

        public class Extattr
        {
            public List<AttrsItem> attrs { get; set; }
        }

        public class Wechat_channels
        {
            public string nickname { get; set; }
            public int status { get; set; }
        }

        public class External_attrItem
        {
            public int type { get; set; }
            public string name { get; set; }
            public Text text { get; set; }
        }

        public class External_profile
        {
            public string external_corp_name { get; set; }
            public Wechat_channels wechat_channels { get; set; }
            public List<External_attrItem> external_attr { get; set; }
        }

        public class UserlistItem
        {
            public string userid { get; set; }
            public string name { get; set; }
            /// <summary>
            /// department, order and is_leader_in_dept are separate int lists; leadership is stored
            /// as ints, not bools, so it is read as a number.
            /// </summary>
            public List<int> department { get; set; }
            public List<int> order { get; set; }
            public string position { get; set; }
            public string mobile { get; set; }
            public int gender { get; set; }
            public string email { get; set; }
            public List<int> is_leader_in_dept { get; set; }
            public string avatar { get; set; }
            public string thumb_avatar { get; set; }
            public string telephone { get; set; }
            public string alias { get; set; }
            public int status { get; set; }
            public string address { get; set; }
            /// <summary>
            /// Flags such as hide_mobile arrive as ints here, unlike the bool hide_mobile in
            /// DingTalk's userDetail.
            /// </summary>
            public int hide_mobile { get; set; }
            public string english_name { get; set; }
            public string open_userid { get; set; }
            /// <summary>
            /// Main department id as an int, the same type as the entries in department.
            /// </summary>
            public int main_department { get; set; }
            public Extattr extattr { get; set; }
            public string qr_code { get; set; }
            public string external_position { get; set; }
            public External_profile external_profile { get; set; }
        }

        public class WeChatUserModel
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public List<UserlistItem> userlist { get; set; }
        }
        /// <summary>
        /// Department list reply whose items use the nested deptInfo declared just below.
        /// </summary>
        public class WeChatDepartment
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public List<deptInfo> department { get; set; }
        }
public class deptInfo {
            public int id { get; set; }
            public string name { get; set; }
            /// <summary>
            /// Parent department id, linked against the id of another department to build the tree.
            /// </summary>
            public int parentid { get; set; }
            public int order { get; set; }
        }
    }
}
