// Stand-in for Fanwei (Weaver e-cology) HrmService (SOAP 1.1, namespace http://webservice.hrm.weaver): getDepartmentInfoWithPage
// and getHrmUserInfoWithPage answer the org file's departments and people, paged by the {pagesize, pagenum} JSON of in0.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class Fanwei
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string Hrm = "http://webservice.hrm.weaver";

        public static void Map(WebApplication app)
        {
            app.MapPost("/services/HrmService", async (HttpRequest request) =>
            {
                var envelope = await XDocument.LoadAsync(request.Body, LoadOptions.None, default);
                var call = envelope.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
                var paging = JsonDocument.Parse(call?.Elements().FirstOrDefault()?.Value ?? "{}").RootElement;
                var size = paging.TryGetProperty("pagesize", out var s) ? s.GetInt32() : 10;
                var page = paging.TryGetProperty("pagenum", out var p) ? p.GetInt32() : 1;
                var org = ThirdOrg.Load();
                IEnumerable<object> rows = call?.Name.LocalName switch
                {
                    "getDepartmentInfoWithPage" => org.Departments.Select(d => (object)new
                    {
                        id = d.Id, departmentname = d.Name, departmentcode = d.Id, supdepid = d.ParentId == "0" ? "" : d.ParentId, canceled = "0"
                    }),
                    "getHrmUserInfoWithPage" => org.Users.Select(u => (object)new
                    {
                        id = u.Id, loginid = u.Account, lastname = u.Name, mobile = u.Mobile, email = u.Email, sex = u.Gender == 2 ? "女" : "男",
                        status = u.Active ? 1 : 5, departmentid = u.Departments.FirstOrDefault()
                    }),
                    _ => null
                };
                if (rows == null)
                {
                    return Results.Text(Envelope($"<soap:Fault><faultcode>soap:Client</faultcode><faultstring>no operation {SecurityElement.Escape(call?.Name.LocalName)}</faultstring></soap:Fault>"),
                        "text/xml", statusCode: 500);
                }

                var all = rows.ToList();
                var json = JsonSerializer.Serialize(new { code = "1", msg = "", totalSize = all.Count, pageSize = size, page, dataList = all.Skip((page - 1) * size).Take(size) });
                var operation = call.Name.LocalName;
                return Results.Text(Envelope($"<{operation}Response xmlns=\"{Hrm}\"><{operation}Result>{SecurityElement.Escape(json)}</{operation}Result></{operation}Response>"), "text/xml");
            });
        }

        private static string Envelope(string body) => $"<soap:Envelope xmlns:soap=\"{Soap}\"><soap:Body>{body}</soap:Body></soap:Envelope>";
    }
}
