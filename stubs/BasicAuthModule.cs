// Stand-in for the sign-in service the site ran behind: the user name (an e-mail
// address) comes from the request's Basic credentials, and any password is accepted.
using System;
using System.Security.Principal;
using System.Text;
using System.Web;

namespace NorviTia
{
    public class BasicAuthModule : IHttpModule
    {
        public void Init(HttpApplication app)
        {
            app.AuthenticateRequest += (sender, e) =>
            {
                string header = app.Request.Headers["Authorization"];
                if (header == null || !header.StartsWith("Basic ")) return;
                string user = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':')[0];
                if (user.Length > 0)
                    app.Context.User = new GenericPrincipal(new GenericIdentity(user, "Basic"), new string[0]);
            };
            app.EndRequest += (sender, e) =>
            {
                if (app.Response.StatusCode == 401)
                    app.Response.AddHeader("WWW-Authenticate", "Basic realm=\"NorviTia\"");
            };
        }

        public void Dispose() { }
    }
}
