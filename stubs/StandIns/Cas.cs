// Stand-in for a CAS server (a sign-in service, not rebuilt): /cas/login issues a service ticket for the user named
// in the query (username=…) or in the --cas-user option, /cas/serviceValidate answers CAS 2 XML for tickets it issued
// (once each, for the same service), /cas/logout redirects back to the service.
using System;
using System.Collections.Concurrent;
using System.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class Cas
    {
        private static readonly ConcurrentDictionary<string, (string User, string Service)> Tickets = new ConcurrentDictionary<string, (string User, string Service)>();

        public static void Map(WebApplication app, string defaultUser)
        {
            app.MapGet("/cas/login", (string service, string username) =>
            {
                var user = username ?? defaultUser;
                if (string.IsNullOrEmpty(user))
                {
                    return Results.Text("<html><body>CAS login: no user given</body></html>", "text/html");
                }

                var ticket = "ST-" + Guid.NewGuid().ToString("N");
                Tickets[ticket] = (user, service);
                return Results.Redirect(service + (service.Contains('?') ? "&" : "?") + "ticket=" + Uri.EscapeDataString(ticket));
            });

            app.MapGet("/cas/serviceValidate", (string service, string ticket) =>
            {
                const string ns = "http://www.yale.edu/tp/cas";
                if (ticket != null && Tickets.TryRemove(ticket, out var issued) && issued.Service == service)
                {
                    return Results.Text($"<cas:serviceResponse xmlns:cas=\"{ns}\"><cas:authenticationSuccess><cas:user>{SecurityElement.Escape(issued.User)}</cas:user>" +
                        "</cas:authenticationSuccess></cas:serviceResponse>", "application/xml");
                }

                return Results.Text($"<cas:serviceResponse xmlns:cas=\"{ns}\"><cas:authenticationFailure code=\"INVALID_TICKET\">ticket {SecurityElement.Escape(ticket)} not recognized" +
                    "</cas:authenticationFailure></cas:serviceResponse>", "application/xml");
            });

            app.MapGet("/cas/logout", (string service) => string.IsNullOrEmpty(service) ? Results.Text("logged out") : Results.Redirect(service));
        }
    }
}
