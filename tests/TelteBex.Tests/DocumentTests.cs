using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// CustomThirdService document routes against the ECM stand-in's file store.
    /// </summary>
    [Collection("docking")]
    public class DocumentTests : DockingTests
    {
        private readonly int _file = new Random().Next(100_000, 900_000) * 10;
        private string _token;
        private int _admin;

        public DocumentTests(DockingFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// A file of admin's with two versions (the second by user b, who may read it), metadata and a watermark on its folder.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            var f = _file;
            await DockingFactory.SqlAsync("insert into org_user (user_id, user_account, user_name, user_maindid) values (@p0, @p0, '乙', 'root-id')", "doc" + f);
            _admin = int.Parse((await DockingFactory.RowsAsync("select user_identityID from org_user where user_account = 'admin'")).Single());
            var b = int.Parse((await DockingFactory.RowsAsync("select user_identityID from org_user where user_account = @p0", "doc" + f)).Single());
            await DockingFactory.SqlAsync("insert into dms_file values (@p0, '合同.txt', '2\\\\合同.txt', @p0, @p1, @p2, @p3, 0, '2026-12-01 10:00:00', '2026-12-05 10:00:00')", f, _admin, b, f + 2);
            await DockingFactory.SqlAsync("insert into dms_fileversion values (@p0, @p2, '1.0', 'first version', @p3, '2026-12-01 10:00:00', '初稿'), (@p1, @p2, '2.0', 'second version!', @p4, '2026-12-05 10:00:00', '修订')",
                f + 1, f + 2, f, _admin, b);
            await DockingFactory.SqlAsync("insert into dms_permission (file_id, user_identity_id, perm, ver_perm) values (@p0, @p1, 1, 0)", f, b);
            await DockingFactory.SqlAsync("insert into dms_metadata values (@p0, 'deptid', @p1), (@p0, 'eformdropdownlist1', '研发部')", f, "docdept" + f);
            await DockingFactory.SqlAsync("insert into org_department (id, code, name, parent_id) values (@p0, @p0, '研发部', 'root-id'), (@p1, @p1, '研发一组', @p0)", "docdept" + f, "docteam" + f);
            await DockingFactory.SqlAsync("insert into dms_watermark values (@p0, @p0, '{\"text\":\"机密\",\"color\":\"#f00\",\"size\":\"12\",\"rotate\":\"45\"}')", f);
            _token = await _client.GetStringAsync("/docking/api/gettokenbyname?account=admin&ip=127.0.0.1");
        }

        [Fact]
        public async Task TheMetadataCarriesVersionPermissionsAndWatermarkAndAnUnknownFileHasNone()
        {
            var meta = JObject.Parse(await _client.GetStringAsync($"/docking/api/getdocmetadata?fileId={_file}&token={_token}"));

            Assert.Equal((2.0m, 15, "admin", "doc" + _file), ((decimal)meta["file"]["version"], (int)meta["file"]["size"], (string)meta["file"]["creator"], (string)meta["file"]["modifier"]));
            Assert.Equal(("write", 1), ((string)meta["user"]["permission"], (int)meta["file"]["user_acl"]["history"]));
            Assert.Equal(("机密", "45"), ((string)meta["file"]["watermark"][0]["value"], (string)meta["file"]["watermark"][0]["rotate"]));
            Assert.Equal(HttpStatusCode.NoContent, (await _client.GetAsync($"/docking/api/getdocmetadata?fileId=1&token={_token}")).StatusCode);
        }

        [Fact]
        public async Task TheDownloadsAnswerTheStoredBytesOfTheFileAndOfAVersion()
        {
            Assert.Equal("second version!", await _client.GetStringAsync($"/docking/api/getfilestream?fileId={_file}&token={_token}"));
            Assert.Equal("first version", await _client.GetStringAsync($"/docking/api/getfilestreambyversionid?fileVerId={_file + 1}&token={_token}"));
        }

        [Fact]
        public async Task VersionsAreListedWithTheirAuthorsAndRights()
        {
            var byVersion = JObject.Parse(await _client.GetStringAsync($"/docking/api/getfilebyversion?fileId={_file}&version=1&token={_token}"));
            Assert.Equal(("1.0", 13), ((string)byVersion["version"], (int)byVersion["size"]));

            var info = JObject.Parse(await _client.GetStringAsync($"/docking/api/getfileinfobyfile?fileId={_file}&fileverId={_file + 1}&token={_token}"));
            Assert.Equal(("admin", "doc" + _file, "2026-12-01 10:00:00"), ((string)info["file"]["creator"]["id"], (string)info["file"]["modifier"]["id"], (string)info["file"]["createTime"]));

            var list = JArray.Parse(await _client.GetStringAsync($"/docking/api/getfileversionlist?fileId={_file}&token={_token}&pageCurrent=1&pageSize=10"));
            Assert.Equal(new[] { "1.0", "2.0" }, list.Select(v => (string)v["version"]));
            Assert.Equal("[]", await _client.GetStringAsync($"/docking/api/getfileversionlist?fileId={_file}&token={_token}&pageCurrent=2&pageSize=10"));

            var rights = JObject.Parse(await _client.GetStringAsync($"/api/custom-third/dir-right-sec-level-by-file?fileId={_file}&token={_token}&pageNumber=1&pageSize=10"));
            Assert.Equal((2, 1), ((int)rights["totalCount"], (int)rights["fileVerPermission"]));
            Assert.Equal(new[] { "初稿", "修订" }, rights["fileVerList"].Select(v => (string)v["fileRemark"]));
        }

        [Fact]
        public async Task SharesAndBorrowsAreRecordedByTheEcm()
        {
            await _client.PostAsJsonAsync("/docking/api/createsharebyaccount", new { token = _token, docId = _file.ToString(), shareType = 1 });
            var shared = await _client.PostAsJsonAsync("/api/custom-third/share-permission-andshare", new
            {
                account = "admin", title = "共享" + _file, power = "1", userlist = new[] { new { memberId = 1, memberType = 1 } }, filelist = new[] { new { entryType = 1, entryId = _file } }
            });
            Assert.Equal("true", await shared.Content.ReadAsStringAsync());
            await _client.PostAsJsonAsync("/docking/api/createborrowpermission", new { token = _token, docId = _file.ToString(), expired = 7 });
            Assert.Equal(new[] { "borrow", "saveshare", "share" }, await DockingFactory.RowsAsync("select kind from dms_share where request like @p0", "%" + _file + "%"));

            var borrowed = await _client.PostAsJsonAsync("/api/custom-third/file-borrow", new { userid = "doc" + _file, fileId = _file.ToString(), account = "admin", permcateId = "3", startdate = "2026-12-10", enddate = "2026-12-20" });
            Assert.Equal("true", await borrowed.Content.ReadAsStringAsync());
            Assert.Equal(new[] { "10:2026-12-20" }, await DockingFactory.RowsAsync("select concat(permtype, ':', end_date) from dms_permission where file_id = @p0 and permtype = 10", _file));
        }

        [Fact]
        public async Task AShareWithoutReceiversAnswersItsReason()
        {
            var refused = await _client.PostAsJsonAsync("/api/custom-third/share-permission-andshare", new { account = "admin", title = "共享", power = "1", userlist = new object[0], filelist = new[] { new { entryType = 1, entryId = _file } } });

            Assert.Equal((HttpStatusCode.InternalServerError, "接收人不能为空"), (refused.StatusCode, (string)JObject.Parse(await refused.Content.ReadAsStringAsync())["message"]));
        }

        [Fact]
        public async Task TheFileDepartmentIsComparedWithTheUsersTopLevelDepartment()
        {
            var same = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/getcomparedeptresult", new { token = _token, fileId = _file.ToString(), userDeptId = "docteam" + _file })).Content.ReadAsStringAsync());
            Assert.Equal((true, true, "研发部"), ((bool)same["isauth"], (bool)same["isdeptauth"], (string)same["metadeptname"]));

            var other = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/getcomparedeptresult", new { token = _token, fileId = _file.ToString(), userDeptId = "root-id" })).Content.ReadAsStringAsync());
            Assert.False((bool)other["isdeptauth"]);

            // a file whose metadata names no department, and a user department that resolves to none
            await DockingFactory.SqlAsync("insert into dms_file values (@p0, '无部门.txt', '2\\\\无部门.txt', @p0, @p1, 0, null, 0, now(), now())", _file + 5, _admin);
            await DockingFactory.SqlAsync("insert into dms_metadata values (@p0, 'eformdropdownlist1', '研发部')", _file + 5);
            var none = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/getcomparedeptresult", new { token = _token, fileId = (_file + 5).ToString(), userDeptId = "nodept" })).Content.ReadAsStringAsync());
            Assert.False((bool)none["isdeptauth"]);
        }
    }
}
