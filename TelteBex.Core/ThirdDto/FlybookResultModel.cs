/*
 * Groups nested classes for Flybook replies: tenant token, ticket, paged department list and paged
 * user list. Each reply carries an int code and a msg, with the payload under data, and the list
 * payloads expose has_more and page_token for paging.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelteBex.Core.ThirdDto
{
    public class FlybookResultModel
    {
        public class tokenResult
        {
            /// <summary>
            /// Token reply; expire is the lifetime as returned, named differently from expires_in
            /// in dingTokenRes and expire_in in dataJson.
            /// </summary>
            public int code { get; set; }
            public string msg { get; set; }
            public string tenant_access_token { get; set; }
            public int expire { get; set; }
        }

        public class ticketResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public dataJson data { get; set; }
        }
        /// <summary>
        /// Ticket payload nested under ticketResult.data.
        /// </summary>
        public class dataJson
        {
            public string ticket { get; set; }
            public int expire_in { get; set; }
        }

        public class I18n_name
        {
            /// <summary>
            /// Localised department names keyed by locale, next to the plain name.
            /// </summary>
            public string zh_cn { get; set; }
            public string ja_jp { get; set; }
            public string en_us { get; set; }
        }

        public class Status
        {
            public bool is_deleted { get; set; }
        }

        public class ItemsItem
        {
            /// <summary>
            /// The JSON key name lands in dept_name, and department_id and parent_department_id
            /// land in dept_code and dept_parent_code; unattributed properties bind by their own
            /// names.
            /// </summary>
            [JsonProperty("name")]
            public string dept_name { get; set; }
            public I18n_name i18n_name { get; set; }
            [JsonProperty("parent_department_id")]
            public string dept_parent_code { get; set; }
            [JsonProperty("department_id")]
            public string dept_code { get; set; }
            public string open_department_id { get; set; }
            public string leader_user_id { get; set; }
            public string chat_id { get; set; }
            /// <summary>
            /// Order is kept as a string, so sorting by it compares text unless parsed first.
            /// </summary>
            public string order { get; set; }
            public List<string> unit_ids { get; set; }
            public int member_count { get; set; }
            public Status status { get; set; }
        }

        public class Data
        {
            /// <summary>
            /// Paging state: has_more tells whether more pages exist and page_token is the value to
            /// send for the next page.
            /// </summary>
            public bool has_more { get; set; }
            public string page_token { get; set; }
            public List<ItemsItem> items { get; set; }
        }

        public class FlybookDeptModel
        {
            /// <summary>
            /// The only reply class here that maps lowercase JSON keys onto PascalCase properties
            /// by attribute; the other replies use the JSON key as the property name.
            /// </summary>
            [JsonProperty("code")]
            public int Code { get; set; }
            [JsonProperty("msg")]
            public string Msg { get; set; }
            [JsonProperty("data")]
            public Data Data { get; set; }
        }

        public class Avatar
        {
            public string avatar_72 { get; set; }
            public string avatar_240 { get; set; }
            public string avatar_640 { get; set; }
            public string avatar_origin { get; set; }
        }

        public class UserStatus
        {
            /// <summary>
            /// Three separate flags, so a user can be frozen, resigned or not activated
            /// independently of each other.
            /// </summary>
            public bool is_frozen { get; set; }
            public bool is_resigned { get; set; }
            public bool is_activated { get; set; }
        }

        public class OrdersItem
        {
            public string department_id { get; set; }
            /// <summary>
            /// Ordering values tied to one department id of the user.
            /// </summary>
            public int user_order { get; set; }
            public int department_order { get; set; }
        }

        public class Generic_user
        {
            public string id { get; set; }
            public int type { get; set; }
        }

        public class Value
        {
            /// <summary>
            /// Carries text, link, option, picture and generic-user fields side by side in one
            /// class, so any of them may be absent from a given reply and read as null.
            /// </summary>
            public string text { get; set; }
            public string url { get; set; }
            public string pc_url { get; set; }
            public string option_value { get; set; }
            public string name { get; set; }
            public string picture_url { get; set; }
            public Generic_user generic_user { get; set; }
        }

        public class Custom_attrsItem
        {
            public string type { get; set; }
            public string id { get; set; }
            public Value value { get; set; }
        }

        public class UserItems
        {
            public string union_id { get; set; }
            public string user_id { get; set; }
            public string open_id { get; set; }
            public string name { get; set; }
            public string en_name { get; set; }
            public string email { get; set; }
            public string mobile { get; set; }
            /// <summary>
            /// Kept as a string, as is is_tenant_manager, so these values are compared as text
            /// rather than as bools.
            /// </summary>
            public string mobile_visible { get; set; }
            public int gender { get; set; }
            public Avatar avatar { get; set; }
            public UserStatus status { get; set; }
            /// <summary>
            /// Department ids as strings, the same type as dept_code on ItemsItem.
            /// </summary>
            public List<string> department_ids { get; set; }
            public string leader_user_id { get; set; }
            public string city { get; set; }
            public string country { get; set; }
            public string work_station { get; set; }
            /// <summary>
            /// Held as a 32-bit int rather than a date, so a number beyond its range would not fit.
            /// </summary>
            public int join_time { get; set; }
            public string is_tenant_manager { get; set; }
            public string employee_no { get; set; }
            public int employee_type { get; set; }
            public List<OrdersItem> orders { get; set; }
            public List<Custom_attrsItem> custom_attrs { get; set; }
            public string enterprise_email { get; set; }
            public string job_title { get; set; }
        }

        public class UserData
        {
            /// <summary>
            /// Same paging pair as Data, here around a list of users.
            /// </summary>
            public bool has_more { get; set; }
            public string page_token { get; set; }
            public List<UserItems> items { get; set; }
        }

        public class flybookUserModel
        {
            public int code { get; set; }
            public string msg { get; set; }
            public UserData data { get; set; }
        }
    }
}
