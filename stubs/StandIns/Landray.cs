// Stand-in for Landray OA's org web service (SOAP): getOrgElements answers a SOAP envelope whose text is the JSON list
// of the org file's departments ("dept"), posts ("post") and people ("person").
using System.Linq;
using System.Security;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class Landray
    {
        public static void Map(WebApplication app)
        {
            app.MapPost("/sys/webservice/myProjectOmsOutService", async (HttpRequest request) =>
            {
                using var reader = new System.IO.StreamReader(request.Body);
                var envelope = await reader.ReadToEndAsync();
                if (!envelope.Contains("getOrgElements"))
                {
                    return Results.Text(Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>unknown operation</faultstring></soap:Fault>"), "text/xml", statusCode: 500);
                }

                var org = ThirdOrg.Load();
                var elements = org.Departments.Select((d, i) => (object)new { id = d.Id, name = d.Name, type = "dept", no = (i + 1).ToString("D4"), isAvailable = true, parent = d.ParentId == "0" ? "" : d.ParentId })
                    .Concat(org.Posts.Select(p => (object)new { id = p.Id, name = p.Name, type = "post", isAvailable = true, parent = p.DepartmentId }))
                    .Concat(org.Users.Select(u => (object)new
                    {
                        id = u.Id, name = u.Name, type = "person", loginName = u.Account, email = u.Email, mobileNo = u.Mobile,
                        isAvailable = u.Active, parent = u.Departments.FirstOrDefault(), posts = u.Posts
                    }));
                var json = JsonSerializer.Serialize(elements);
                return Results.Text(Envelope("<ns2:getOrgElementsResponse xmlns:ns2=\"http://out.oms.myproject.kmss.landray.com/\"><return>" +
                    SecurityElement.Escape(json) + "</return></ns2:getOrgElementsResponse>"), "text/xml");
            });
        }

        private static string Envelope(string body) => "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";
    }
}
