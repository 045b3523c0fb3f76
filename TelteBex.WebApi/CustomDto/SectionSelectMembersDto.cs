/*
 * Models a member-selection request for a team. SelectMemberSectionDto carries the chosen users as
 * SectionUserDto rows and the chosen departments as SectionSelectMembersDto entries, along with
 * operator, team, batch, default-selection values and a token. Each department entry holds ids, a
 * member type, display text and a SectionAttriButes object with parent and department details.
 * UserAtrributes describes a user with department, security level and profile fields.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.CustomDto
{    public class SelectMemberSectionDto
    {
        /// <summary>
        /// Users and Depts stay null when the payload omits them, so code that reads them must
        /// check for null before iterating.
        /// </summary>
        public List<SectionUserDto> Users { get; set; }

        public List<SectionSelectMembersDto> Depts { get; set; }

        public string OperatorId { get; set; }

        public string TeamId { get; set; }

        public string BatchNo { get; set; }

        /// <summary>
        /// Each default is held twice, once as a value and once as a Str string, matching the value
        /// and str pairs in SectionUserDto.
        /// </summary>
        public string DefaultUser { get; set; }

        public string DefaultPower { get; set; }

        public string DefaultUserStr { get; set; }

        public string DefaultPowerStr { get; set; }

        public string DefaultUserType { get; set; }

        /// <summary>
        /// 从此部门开始选择（/docking/api/chooseteammembers）
        /// </summary>
        public string DefaultDeptId { get; set; }

        public string Token { get; set; }

    }

    public class SectionSelectMembersDto
    {
        /// <summary>
        /// id is a string and identityId is an int, so each entry carries two identifiers of
        /// different types.
        /// </summary>
        public string id { get; set; }

        public string guid { get; set; }

        public int identityId { get; set; }

        public int memberType { get; set; }

        public string text { get; set; }

        public SectionAttriButes attributes { get; set; }

        public string account { get; set; }

        public string userEmail { get; set; }

    }

    /// <summary>
    /// All of the int fields here read 0 when absent. A ParentIdentityId of 0 therefore cannot be
    /// told apart from a missing one.
    /// </summary>
    public class SectionAttriButes
    {
        public string Id { get; set; }

        public int IdentityId { get; set; }

        public int MemberArea { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public int ParentIdentityId { get; set; }

        public string ParentName { get; set; }

        public string DeptCode { get; set; }

        public int DeptLevel { get; set; }

        public string DeptName { get; set; }

        public string DeptRemark { get; set; }

        public int DeptSortOrder { get; set; }

        public int PositionId { get; set; }

    }

    /// <summary>
    /// DeptId is an int here, while SectionUserDto.userdeptid is a string, so comparing the two
    /// needs a conversion.
    /// </summary>
    public class UserAtrributes
    {
        public string DepartmentName { get; set; }

        public int DeptId { get; set; }

        public string Id { get; set; }

        public int IdentityId { get; set; }

        public int MemberArea { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public int ParentIdentityId { get; set; }

        public string ParentName { get; set; }

        public int Seclevel { get; set; }

        public int SeclevelDegree { get; set; }

        public string SeclevelName { get; set; }

        /// <summary>
        /// Token sits among the user attributes, so serializing this object also writes the token.
        /// </summary>
        public string Token { get; set; }

        public string UserBirthday { get; set; }

        public string UserCode { get; set; }

        public string UserEmail { get; set; }

        public string UserExpiredTime { get; set; }

        public string UserFace { get; set; }

        public int UserFolderId { get; set; }

        public int UserGender { get; set; }

        public string UserLastLoginIp { get; set; }

        public string UserLastLoginTime { get; set; }

        public string UserLoginName { get; set; }

        public string UserMobile { get; set; }

        public string UserRealName { get; set; }

        public string UserRegisterTime { get; set; }

        public int UserRole { get; set; }

        public int UserSortOrder { get; set; }

        public int UserState { get; set; }

        public string UserTelephone { get; set; }
    }

    /// <summary>
    /// Every field is a string except userstatus. userstatus is an int whose display text travels
    /// separately in userstatusstr.
    /// </summary>
    public class SectionUserDto
    {
        public string createId { get; set; }

        public string updateId { get; set; }

        public string teamid { get; set; }

        public string batchno { get; set; }

        public string selectuser { get; set; }

        public string useraccount { get; set; }

        public string userdept { get; set; }

        public string userrole { get; set; }

        /// <summary>
        /// docutmentpower pairs with documentpowerstr, whose spelling differs, so code that maps
        /// one onto the other must use each name exactly as written.
        /// </summary>
        public string docutmentpower { get; set; }

        public int userstatus { get; set; }

        public string userdeptid { get; set; }

        public string userstr { get; set; }

        public string userid { get; set; }

        public string userrolestr { get; set; }

        public string documentpowerstr { get; set; }

        public string usertype { get; set; }

        public string userstatusstr { get; set; }

        public string istakeeffect { get; set; }
    }
}
