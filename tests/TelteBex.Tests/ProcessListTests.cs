using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// CustomThirdService: the process lists (eform procedures), the starters, the borrow list and the Excel export.
    /// </summary>
    [Collection("docking")]
    public class ProcessListTests : DockingTests
    {
        private readonly string _u = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public ProcessListTests(DockingFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// Three to-do tasks (two of the leave process), two done, two processes started by the user.
        /// </summary>
        public override async Task InitializeAsync()
        {
            var u = _u;
            await DockingFactory.SqlAsync("insert into eform_incident values (@p1, 'P1', 'leave', '请假流程', 'f1', 'F1', @p0, '张三', 'running', '2026-12-01 09:00:00', null, '请假', null, null), " +
                "(@p2, 'P2', 'buy', '采购流程', 'f2', 'F2', 'other', '李四', 'running', '2026-12-02 09:00:00', null, '采购', null, null), " +
                "(@p3, 'P1', 'leave', '请假流程', 'f1', 'F1', @p0, '张三', 'done', '2026-12-20 09:00:00', '2026-12-21 09:00:00', '请假', null, null)", u, u + "I1", u + "I2", u + "I3");
            await DockingFactory.SqlAsync("insert into eform_task values (@p1, @p4, '审批', @p0, 'todo', '2026-12-01 10:00:00', null, null), (@p2, @p5, '审批', @p0, 'todo', '2026-12-02 10:00:00', null, null), " +
                "(@p3, @p6, '复核', @p0, 'todo', '2026-12-03 10:00:00', null, null), (@p7, @p6, '初审', @p0, 'done', '2026-12-20 10:00:00', '2026-12-20 11:00:00', '同意'), " +
                "(@p8, @p4, '初审', @p0, 'done', '2026-12-01 09:30:00', '2026-12-01 09:40:00', '可以')",
                u, u + "T1", u + "T2", u + "T3", u + "I1", u + "I2", u + "I3", u + "T4", u + "T5");
        }

        private async Task<JObject> PostAsync(string path, object body) => JObject.Parse(await (await _client.PostAsJsonAsync(path, body)).Content.ReadAsStringAsync());

        [Fact]
        public async Task TheProcessListsArePagedAndFilteredWithTheirTotals()
        {
            var page2 = await PostAsync("/docking/api/getagencytasklistbyuserid", new { UserId = _u, PageNo = 2, PageSize = 1 });
            Assert.Equal(3, (int)page2["total"]);
            Assert.Equal(new[] { ("2", _u + "T2") }, new[] { ((string)page2["list"][0]["num"], (string)page2["list"][0]["taskId"]) });

            var leave = await PostAsync("/docking/api/getagencytasklistbyuserid", new { UserId = _u, FlowName = "请假", PageNo = 1, PageSize = 10 });
            Assert.Equal(2, (int)leave["total"]);

            var done = await PostAsync("/docking/api/getdonetasklistbyuserid", new { UserId = _u, StartTime = "2026-12-10", PageNo = 1, PageSize = 10 });
            Assert.Equal((1, "同意"), ((int)done["total"], (string)done["list"][0]["taskComment"]));

            var started = await PostAsync("/docking/api/getaskfortasklistbyuserid", new { UserId = _u, StartTime = "2026-12-01", EndTime = "2026-12-01", PageNo = 1, PageSize = 10 });
            Assert.Equal((1, _u + "I1"), ((int)started["totalRecord"], (string)started["records"][0]["incidentId"]));
        }

        [Fact]
        public async Task StartersArePagedInMemoryAndOverdueBorrowsAreMarked()
        {
            await DockingFactory.SqlAsync("insert into sys_userlist values (@p0, '张三', '研发部', '', 'zs'), (@p1, '李四', '研发部', '', 'ls')", _u + "1", _u + "2");
            var users = JObject.Parse(await _client.GetStringAsync("/docking/api/getstartuserlist?pageNo=2&pageSize=1"));
            Assert.Single(users["list"]);
            Assert.True((int)users["total"] >= 2);

            await DockingFactory.SqlAsync("insert into eform_oa_ecm_document_borrow_record values (@p1, now(), now(), @p0, @p0, 'I', 'P', 'F1', '合同.docx', '2026-01-01', '2026-01-10', '2', @p0, ''), " +
                "(@p2, now(), now(), @p0, @p0, 'I', 'P', 'F2', '方案.docx', '2026-01-01', '2099-01-01', '2', @p0, '')", _u, _u + "B1", _u + "B2");

            var borrows = await PostAsync("/docking/api/getborrowlistbyuserid", new { UserId = _u, PageNo = 1, PageSize = 10 });
            Assert.Equal(2, (int)borrows["total"]);
            Assert.Equal("3", (string)borrows["data"][0]["borrowState"]);
            Assert.Equal("2", (string)borrows["data"][1]["borrowState"]);

            var named = await PostAsync("/docking/api/getborrowlistbyuserid", new { UserId = _u, FileName = "方案", PageNo = 1, PageSize = 10 });
            Assert.Equal(1, (int)named["total"]);
        }

        [Fact]
        public async Task TheDoneTasksAreExportedToAnExcelFileThatTheProgramServes()
        {
            Directory.SetCurrentDirectory(_factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath);

            var export = JObject.Parse(await _client.GetStringAsync($"/docking/api/exportdonetasklistbyuserid?userid={_u}&fileName={_u}.xlsx&startTime="));
            Assert.True((bool)export["success"], export.ToString());

            await using var file = await _client.GetStreamAsync((string)export["path"]);
            var sheet = new XSSFWorkbook(file).GetSheet("我的已办");
            Assert.Equal(new[] { "状态", "流程名称", "任务名称" }, new[] { sheet.GetRow(0).GetCell(0).StringCellValue, sheet.GetRow(0).GetCell(1).StringCellValue, sheet.GetRow(0).GetCell(2).StringCellValue });
            Assert.Equal(2, sheet.LastRowNum);
            Assert.Equal("初审", sheet.GetRow(1).GetCell(2).StringCellValue);

            // the documented "name, format" form, its folder part dropped: the file keeps to the upload folder with its extension
            var named = JObject.Parse(await _client.GetStringAsync($"/docking/api/exportdonetasklistbyuserid?userid={_u}&fileName=../{_u}b, xlsx&startTime="));
            Assert.Equal($"/docking/UploadFile/{DateTime.Now:yyyyMMdd}/{_u}b.xlsx", (string)named["path"]);
            await using var namedFile = await _client.GetStreamAsync((string)named["path"]);
            Assert.Equal(2, new XSSFWorkbook(namedFile).GetSheet("我的已办").LastRowNum);
        }
    }
}
