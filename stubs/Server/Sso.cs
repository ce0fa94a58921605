// Stands in for the plan's sign-in service (APIHelper._ssoBaseUrl): token, registration, resets, profile, page access.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace VeldaNo.Server
{
    public static class Sso
    {
        // The service's replies that the app compares with its own texts.
        public const string EmailInUse = "Email already exists";
        public const string AlreadyRegistered = "User already registered";
        public const string UsernameExists = "Username already exists";
        public const string NoMember = "masterid = 0";
        public const string EmailSent = "Email sent";
        public const string PasswordSuccess = "PasswordSuccess";

        public static void Map(WebApplication app, RouteGroupBuilder secured, Store store)
        {
            app.MapPost("/connect/token", (HttpRequest request) =>
            {
                // An OAuth 2.0 password-grant request also carries grant_type and may carry client
                // credentials; this stub reads only Username and Password from the form and checks
                // nothing else.
                var form = request.Form;
                var user = store.User("UserName", form["Username"]);
                if (user == null || (string)user["Password"] != form["Password"])
                {
                    return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
                }
                user["FirstLogin"] = false;
                return Results.Json(new { access_token = store.IssueToken(user), expires_in = store.TokenLifetimeSeconds, token_type = "Bearer" });
            });

            secured.MapPost("/api/account/RegisterInstall/{installId?}", (HttpContext context, string installId) =>
            {
                store.List(store.Data, "installs").Add(new JsonObject { ["InstallId"] = installId ?? "", ["MasterId"] = (int)context.Items["MasterId"] });
                return Results.Ok();
            });

            app.MapGet("/api/account/PageAccess", (string groupNum) =>
                StubServer.Json(store.Data["pageAccess"][groupNum ?? ""] ?? new JsonObject
                {
                    ["RxComparsison"] = false, ["Expenses"] = false, ["Telemed"] = false, ["RealTimeChoices"] = false,
                }));

            app.MapPost("/api/account/Register", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var member = store.Members.FirstOrDefault(m =>
                    Store.Plans(m).Any(p => (string)p["GroupNumber"] == (string)body["GroupNumber"])
                    && string.Equals((string)m["LastName"], (string)body["LastName"], StringComparison.OrdinalIgnoreCase)
                    && DateTime.Parse((string)m["DateOfBirth"]).ToString("MM-dd-yyyy") == (string)body["DateOfBirth"]
                    && ((string)m["SSN"] == (string)body["MemberIdSSN"] || Store.Plans(m).Any(p => (string)p["MemberNumber"] == (string)body["MemberIdSSN"])));
                string reply;
                if (member == null)
                {
                    reply = NoMember;
                }
                else if (store.User("MasterId", member["MasterId"].ToString()) != null)
                {
                    reply = AlreadyRegistered;
                }
                else if (store.User("UserName", (string)body["UserName"]) != null)
                {
                    reply = UsernameExists;
                }
                else if (store.User("Email", (string)body["Email"]) != null)
                {
                    reply = EmailInUse;
                }
                else
                {
                    var user = new JsonObject
                    {
                        ["UserName"] = (string)body["UserName"], ["Password"] = (string)body["Password"], ["Email"] = (string)body["Email"],
                        ["IsVerified"] = false, ["FirstLogin"] = true, ["IsPaperlessEOBSelected"] = false,
                        ["AccountID"] = Guid.NewGuid().ToString(), ["MasterId"] = (int)member["MasterId"],
                    };
                    store.List(store.Data, "users").Add(user);
                    SendVerification(store, request, user);
                    reply = "true";
                }
                return Results.Json(reply);
            });

            secured.MapPost("/api/account/ChangePassword", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var user = store.UserOfAccount((string)body["UserId"]);
                if (user == null || (string)user["Password"] != (string)body["CurrentPassword"] || (string)body["NewPassword"] != (string)body["ConfirmPassword"])
                {
                    return Results.Json("Invalid user or password");
                }
                user["Password"] = (string)body["NewPassword"];
                return Results.Json(PasswordSuccess);
            });

            app.MapPost("/api/account/ForgotUsername", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var user = store.User("Email", (string)body["Email"]);
                if (user == null)
                {
                    return StubServer.Json(null);
                }
                store.Send("Username", (string)user["Email"], "Your username", $"Your username is {user["UserName"]}.");
                return Results.Json(EmailSent);
            });

            app.MapGet("/api/2.0/account/ResetPassword", (HttpRequest request, string emailOrUserName) =>
            {
                var user = store.User("Email", emailOrUserName) ?? store.User("UserName", emailOrUserName);
                if (user == null)
                {
                    return StubServer.Json(null);
                }
                var code = Guid.NewGuid().ToString("N");
                user["ResetCode"] = code;
                store.Send("PasswordReset", (string)user["Email"], "Reset your password",
                    $"{request.Scheme}://{request.Host}/api/account/ResetPasswordLink/{code}?password=<new password>");
                return Results.Json(EmailSent);
            });

            // The link of the reset mail: sets the password given in the query.
            app.MapGet("/api/account/ResetPasswordLink/{code}", (string code, string password) =>
            {
                var user = store.User("ResetCode", code);
                if (user == null || string.IsNullOrEmpty(password))
                {
                    return Results.NotFound();
                }
                user["Password"] = password;
                user.Remove("ResetCode");
                return Results.Text("Your password was changed.");
            });

            // The link of the verification mail.
            app.MapGet("/api/account/VerifyEmail/{accountId}", (string accountId) =>
            {
                var user = store.UserOfAccount(accountId);
                if (user == null)
                {
                    return Results.NotFound();
                }
                user["IsVerified"] = true;
                return Results.Text("Your e-mail address is verified.");
            });

            secured.MapGet("/api/2.0/account/Profile/{accountId}", (string accountId) =>
            {
                var user = store.UserOfAccount(accountId);
                return user == null ? Results.NotFound() : StubServer.Json(new JsonObject
                {
                    ["EmailAddress"] = (string)user["Email"],
                    ["IsVerified"] = (bool)user["IsVerified"],
                    ["IsPaperlessEOBSelected"] = (bool)user["IsPaperlessEOBSelected"],
                });
            });

            secured.MapGet("/api/2.0/account/ResetIsEmailVerifiedUpdatingEmail/{email}/{accountId}", (HttpRequest request, string email, string accountId) =>
            {
                var user = store.UserOfAccount(accountId);
                if (user == null)
                {
                    return Results.NotFound();
                }
                user["Email"] = email;
                user["IsVerified"] = false;
                SendVerification(store, request, user);
                return Results.Json("true");
            });

            secured.MapGet("/api/2.0/account/UpdateProfileForUserFromMobile/{email}/{accountId}/{paperless}", (HttpRequest request, string email, string accountId, bool paperless) =>
            {
                var user = store.UserOfAccount(accountId);
                if (user == null)
                {
                    return Results.NotFound();
                }
                if (!string.Equals((string)user["Email"], email, StringComparison.OrdinalIgnoreCase))
                {
                    user["Email"] = email;
                    user["IsVerified"] = false;
                    SendVerification(store, request, user);
                }
                user["IsPaperlessEOBSelected"] = paperless;
                return Results.Json("true");
            });
        }

        private static void SendVerification(Store store, HttpRequest request, JsonObject user)
        {
            store.Send("Verification", (string)user["Email"], "Verify your e-mail address",
                $"{request.Scheme}://{request.Host}/api/account/VerifyEmail/{user["AccountID"]}");
        }
    }
}
