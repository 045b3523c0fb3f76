// Stand-in for the ECM's documents, kept in the dms_* tables of MariaDB (stubs/StandIns/sql/ecm.sql): file and version
// info, version lists, permissions, metadata, watermarks, shares, borrows and the two-step download (DownLoadCheck, then
// downLoad/index with the region hash it gave) that answers the stored bytes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class EcmFiles
    {
        private static readonly ConcurrentDictionary<string, int> RegionHashes = new ConcurrentDictionary<string, int>();

        private static string Time(object value) => value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : null;

        /// <summary>
        /// /Date(毫秒)/ 形式的时间（WebCore 接口）
        /// </summary>
        private static string JsonDate(object value) => value is DateTime time ? $"/Date({new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeMilliseconds()})/" : null;

        private static async Task<Dictionary<string, object>> FileAsync(Sql sql, object fileId) =>
            (await sql.Rows("select * from dms_file where file_id = @p0", fileId)).FirstOrDefault();

        private static async Task<Dictionary<string, object>> VersionAsync(Sql sql, object verId) =>
            (await sql.Rows("select ver_id, file_id, ver_num_str, length(content) as size, create_operator_id, create_time, remark from dms_fileversion where ver_id = @p0", verId)).FirstOrDefault();

        private static async Task<List<Dictionary<string, object>>> VersionsAsync(Sql sql, object fileId) =>
            await sql.Rows("select ver_id, file_id, ver_num_str, length(content) as size, create_operator_id, create_time, remark from dms_fileversion where file_id = @p0 order by ver_id", fileId);

        private static object FileInfo(Dictionary<string, object> file, Dictionary<string, object> version) => new
        {
            fileId = file["file_id"],
            fileName = file["file_name"],
            fileSize = version?["size"] ?? 0,
            fileCreateTime = Time(file["create_time"]),
            fileModifyTime = Time(file["modify_time"]),
            creatorId = file["creator_id"],
            currentOperatorId = file["current_operator_id"],
            currentVersionId = version?["ver_id"],
            lastVersionId = file["cur_ver_id"],
            fileCurVerNumStr = version?["ver_num_str"],
            parentFolderId = file["parent_folder_id"],
            filePath = file["file_path"],
            securityLevelId = file["security_level_id"],
            fileExtName = Path.GetExtension((string)file["file_name"])
        };

        /// <summary>
        /// token 对应用户的 user_identityID，无效时为 null
        /// </summary>
        private static async Task<int?> UserOf(Sql sql, string token)
        {
            var account = await Ecm.AccountOf(sql, token);
            return account == null ? null : Convert.ToInt32(await sql.Scalar("select user_identityID from org_user where user_account = @p0", account));
        }

        /// <summary>
        /// 用户对文件的权限位：创建人全部，其余为授予的权限之和
        /// </summary>
        private static async Task<(int Perm, int VerPerm)> PermissionAsync(Sql sql, object fileId, int user)
        {
            var file = await FileAsync(sql, fileId);
            if (file != null && Convert.ToInt32(file["creator_id"]) == user)
            {
                return (0x0F, 1);
            }

            var rows = await sql.Rows("select perm, ver_perm from dms_permission where file_id = @p0 and user_identity_id = @p1", fileId, user);
            return (rows.Aggregate(0, (p, r) => p | Convert.ToInt32(r["perm"])), rows.Aggregate(0, (p, r) => p | Convert.ToInt32(r["ver_perm"])));
        }

        public static void Map(WebApplication app, Sql sql)
        {
            app.MapGet("/api/services/File/GetFileInfoById", async (string fileId, string token) =>
            {
                var file = await UserOf(sql, token) == null ? null : await FileAsync(sql, fileId);
                return file == null ? Ecm.Result(1, "文件不存在或token无效") : Ecm.Result(0, "", FileInfo(file, await VersionAsync(sql, file["cur_ver_id"])));
            });

            app.MapGet("/api/services/File/GetFileInfoByFileVersionId", async (string fileVersionId, string token) =>
            {
                var version = await UserOf(sql, token) == null ? null : await VersionAsync(sql, fileVersionId);
                return version == null ? Ecm.Result(1, "版本不存在或token无效") : Ecm.Result(0, "", FileInfo(await FileAsync(sql, version["file_id"]), version));
            });

            app.MapGet("/api/services/File/GetFileVerListByFileId", async (string fileId, string token) =>
            {
                var file = await UserOf(sql, token) == null ? null : await FileAsync(sql, fileId);
                return file == null ? Ecm.Result(1, "文件不存在或token无效") : Ecm.Result(0, "", (await VersionsAsync(sql, fileId)).Select(v => new
                {
                    fileId = file["file_id"], fileName = file["file_name"], fileCurVerNumStr = v["ver_num_str"], fileCurVerId = v["ver_id"], fileCurSize = v["size"],
                    fileCreateTime = Time(v["create_time"]), modifyDateTime = Time(v["create_time"]), fileCreateOperator = v["create_operator_id"]
                }));
            });

            app.MapGet("/api/services/File/GetFileVersionListByFileId", async (string fileId, string token, int pageNumber, int pageSize) =>
            {
                var user = await UserOf(sql, token);
                var file = user == null ? null : await FileAsync(sql, fileId);
                if (file == null)
                {
                    return Ecm.Result(1, "文件不存在或token无效");
                }

                var versions = await VersionsAsync(sql, fileId);
                return Ecm.Result(0, "", new
                {
                    totalCount = versions.Count,
                    fileVerPermission = (await PermissionAsync(sql, fileId, user.Value)).VerPerm,
                    fileVerList = versions.Skip((Math.Max(pageNumber, 1) - 1) * pageSize).Take(pageSize).Select(v => new
                    {
                        fileVerId = v["ver_id"], fileId = v["file_id"], fileName = file["file_name"], fileSize = v["size"], createOperatorId = v["create_operator_id"],
                        createTime = Time(v["create_time"]), fileVerNum = (int)decimal.Parse((string)v["ver_num_str"]), fileRemark = v["remark"], dirId = file["parent_folder_id"],
                        fileVerExtName = Path.GetExtension((string)file["file_name"])
                    })
                });
            });

            app.MapGet("/api/services/OrgUser/GetUserInfoByToken", async (string token) =>
            {
                var account = await Ecm.AccountOf(sql, token);
                var user = account == null ? null : (await sql.Rows("select * from org_user where user_account = @p0", account)).FirstOrDefault();
                return user == null ? Ecm.Result(401, "token无效") : Ecm.Result(0, "", Ecm.UserInfo(user));
            });

            app.MapGet("/api/services/OrgUser/GetUserInfoByUserId", async (string userId, string token) =>
            {
                var user = await UserOf(sql, token) == null ? null : (await sql.Rows("select * from org_user where user_identityID = @p0", userId)).FirstOrDefault();
                return user == null ? Ecm.Result(1, "用户不存在或token无效") : Ecm.Result(0, "", Ecm.UserInfo(user));
            });

            // 用户没有存头像：返回空的头像
            app.MapGet("/api/services/Org/GetUserFace", async (string token) =>
                await UserOf(sql, token) == null ? Ecm.Result(401, "token无效") : Ecm.Result(0, "", new { Extension = "", UserFaceData = "" }));

            app.MapGet("/api/services/FilePermission/CalculateFilePerm", async (string token, string fileId, int userUniqueIdentity) =>
                await UserOf(sql, token) == null ? Ecm.Result(401, "token无效") : Ecm.Result(0, "", (await PermissionAsync(sql, fileId, userUniqueIdentity)).Perm));

            app.MapGet("/api/services/FilePermission/CalculateFileVerPerm", async (string token, string fileId, int userUniqueIdentity) =>
                await UserOf(sql, token) == null ? Ecm.Result(401, "token无效") : Ecm.Result(0, "", (await PermissionAsync(sql, fileId, userUniqueIdentity)).VerPerm));

            app.MapGet("/DownLoad/DownLoadCheck", async (string fileIds, string ver_id, string token) =>
            {
                var user = await UserOf(sql, token);
                var verId = ver_id != null ? (await VersionAsync(sql, ver_id))?["ver_id"] : (await FileAsync(sql, fileIds))?["cur_ver_id"];
                var fileId = verId == null ? null : (await VersionAsync(sql, verId))["file_id"];
                if (user == null || fileId == null || (await PermissionAsync(sql, fileId, user.Value)).Perm == 0)
                {
                    return Results.Json(new { nResult = 1, msg = "没有下载权限或文件不存在" });
                }

                var hash = Guid.NewGuid().ToString("N");
                RegionHashes[hash] = Convert.ToInt32(verId);
                return Results.Json(new { nResult = 0, msg = "", RegionId = "1", RegionHash = hash });
            });

            app.MapGet("/downLoad/index", async (string regionHash) =>
            {
                if (regionHash == null || !RegionHashes.TryRemove(regionHash, out var verId))
                {
                    return Results.StatusCode(403);
                }

                var content = (byte[])await sql.Scalar("select content from dms_fileversion where ver_id = @p0", verId);
                return Results.File(content ?? Array.Empty<byte>(), "application/octet-stream");
            });

            foreach (var (path, kind) in new[] { ("/api/services/DocShare/Create", "share"), ("/api/services/DocShare/SaveShare", "saveshare"), ("/api/services/DocBorrow/Create", "borrow") })
            {
                app.MapPost(path, async (HttpRequest request) =>
                {
                    using var reader = new StreamReader(request.Body);
                    var text = await reader.ReadToEndAsync();
                    var account = await Ecm.AccountOf(sql, Ecm.Text(JsonDocument.Parse(text).RootElement, "token"));
                    if (account == null)
                    {
                        return Ecm.Result(401, "token无效");
                    }

                    await sql.Run("insert into dms_share (kind, account, request, create_time) values (@p0, @p1, @p2, now())", kind, account, text);
                    return kind == "saveshare" ? Ecm.Result(0, "") : Ecm.Result(0, "", Array.Empty<object>());
                });
            }

            app.MapPost("/api/services/FilePermission/SetUserPermissionByGuid", async (JsonElement body) =>
            {
                var user = await sql.Scalar("select user_identityID from org_user where user_id = @p0", Ecm.Text(body, "userid"));
                if (await UserOf(sql, Ecm.Text(body, "token")) == null || user == null || await FileAsync(sql, Ecm.Text(body, "fileId")) == null)
                {
                    return Ecm.Result(1, "用户或文件不存在，或token无效");
                }

                await sql.Run("insert into dms_permission (file_id, user_identity_id, perm, permtype, permcate_id, start_date, end_date) values (@p0, @p1, 1, @p2, @p3, @p4, @p5)",
                    Ecm.Text(body, "fileId"), user, Ecm.Int(body, "permtype"), Ecm.Text(body, "permcateId"), Ecm.Text(body, "startdate"), Ecm.Text(body, "enddate"));
                return Ecm.Result(0, "");
            });

            app.MapGet("/api/services/MetaData/GetMetaDatasByFileId", async (string token, string fileId) =>
            {
                if (await UserOf(sql, token) == null)
                {
                    return Ecm.Result(401, "token无效");
                }

                var attrs = await sql.Rows("select attr_id, attr_value from dms_metadata where file_id = @p0", fileId);
                return Ecm.Result(0, "", attrs.Count == 0 ? Array.Empty<object>()
                    : new object[] { new { metaAttrList = attrs.Select(a => new { attrId = a["attr_id"], attrValue = a["attr_value"] }) } });
            });

            app.MapGet("/api/services/OrgV2Department/GetTopDepartmentInfo", async (string token) =>
                await UserOf(sql, token) == null ? Ecm.Result(401, "token无效")
                    : Ecm.Result(0, "", Department((await sql.Rows("select * from org_department where parent_id is null or parent_id = '' order by sort, identity_id")).First())));

            app.MapGet("/api/services/OrgV2Department/GetDepartmentInfoById", async (string token, string deptId) =>
            {
                var dept = await UserOf(sql, token) == null ? null : (await sql.Rows("select * from org_department where id = @p0", deptId)).FirstOrDefault();
                return dept == null ? Ecm.Result(1, "部门不存在或token无效") : Ecm.Result(0, "", Department(dept));
            });
        }

        private static object Department(Dictionary<string, object> dept) => new { id = dept["id"], code = dept["code"], name = dept["name"], parentId = dept["parent_id"], identityId = dept["identity_id"] };

        /// <summary>
        /// /WebCore 的文件、版本和水印操作；不认识的操作为 null
        /// </summary>
        public static async Task<IResult> WebCore(Sql sql, IFormCollection form)
        {
            switch (form["module"] + "." + form["fun"])
            {
                case "VersionManager.GetFileVersionByPageSize":
                    var versions = await VersionsAsync(sql, (string)form["fileId"]);
                    var size = int.TryParse(form["pageSize"], out var s) ? s : 10;
                    var page = int.TryParse(form["currentPage"], out var c) ? Math.Max(c, 1) : 1;
                    return Results.Json(new
                    {
                        result = 0,
                        totalCount = versions.Count,
                        fileVersion = versions.Skip((page - 1) * size).Take(size).Select(v => new
                        {
                            fileVerId = v["ver_id"], fileId = v["file_id"], name = v["ver_num_str"], fileSize = v["size"], createOperatorId = v["create_operator_id"], createTime = JsonDate(v["create_time"])
                        })
                    });
                case "WebClient.GetFileById2":
                    var file = await FileAsync(sql, (string)form["fileId"]);
                    var version = file == null ? null : await VersionAsync(sql, string.IsNullOrEmpty(form["fileverId"]) ? file["cur_ver_id"] : (string)form["fileverId"]);
                    return version == null ? Results.Json(new { result = 1 }) : Results.Json(new
                    {
                        result = 0,
                        file = new
                        {
                            id = file["file_id"], name = file["file_name"], size = version["size"], creatorId = file["creator_id"], currentOperatorId = file["current_operator_id"],
                            curVerId = version["ver_id"], curVerNumStr = version["ver_num_str"], lastVerId = file["cur_ver_id"], parentFolderId = file["parent_folder_id"],
                            path = file["file_path"], securityLevelId = file["security_level_id"], createTime = JsonDate(file["create_time"]), modifyTime = JsonDate(file["modify_time"]),
                            extName = Path.GetExtension((string)file["file_name"])
                        }
                    });
                case "WatermarkManager.GetWatermarkByFolderId":
                    var marks = await sql.Rows("select watermark_id, folder_id from dms_watermark where folder_id = @p0", (string)form["folderId"]);
                    return Results.Json(new { result = 0, watermarklist = marks.Select(m => new { WatermarkId = m["watermark_id"], FolderId = m["folder_id"] }) });
                case "WatermarkManager.GetWatermarkByIdV5":
                    var mark = (await sql.Rows("select * from dms_watermark where watermark_id = @p0", (string)form["watermarkId"])).FirstOrDefault();
                    return mark == null ? Results.Json(new { result = 1 }) : Results.Json(new { result = 0, watermark = new { WatermarkId = mark["watermark_id"], FolderId = mark["folder_id"], WatermarkCfg = mark["cfg"] } });
                default:
                    return null;
            }
        }
    }
}
