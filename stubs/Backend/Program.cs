// Stand-in for the app's own server, which can't be had: an ASP.NET Core minimal API serving what the app sends
// (notes/endpoints.md): the password-grant `token`, every `api/command/<Name>` posted as {"Data":"<json>"},
// `Storage/SaveMobile`, `Storage/SaveSqlLiteDb` and `api/Lead/DetailSearch`, over an in-memory store loaded from
// seed.json. Listens on http://127.0.0.1:5080 unless --urls, ASPNETCORE_URLS or PORT says otherwise.
using System.Text.Json.Nodes;
using Backend;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls($"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORT") ?? "5080"}");
var app = builder.Build();
var cfg = app.Configuration;
var db = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
db.SmsToken = cfg["SmsToken"];
var commands = Commands.All();

User UserOf(HttpContext h)
{
    var auth = h.Request.Headers.Authorization.ToString().Trim();
    var token = auth.StartsWith("Bearer", StringComparison.OrdinalIgnoreCase) ? auth[6..].Trim() : auth;
    return token != "" && db.Tokens.TryGetValue(token, out var id) ? db.Users.FirstOrDefault(u => u.Id == id) : null;
}

IResult Reply(object body, int status = 200)
{
    var o = Json.Node(body);
    if (!o.ContainsKey("Errors")) o["Errors"] = new JsonArray();
    if (!o.ContainsKey("Status")) o["Status"] = status == 200 ? "OK" : "Error";
    return Results.Text(o.ToJsonString(Json.Opts), "application/json", statusCode: status);
}

// Sent only when the token is missing or unknown: the app logs out on this text.
var unauthorized = new { Errors = new[] { "User not authorized" }, Status = "Unauthorized" };

// OAuth password grant, answered as the app's LoginResponse reads it (all values strings).
app.MapPost("/token", async (HttpContext h) =>
{
    var form = h.Request.HasFormContentType ? await h.Request.ReadFormAsync() : null;
    string Error(string code, string text) => new JsonObject { ["error"] = code, ["error_description"] = text }.ToJsonString(Json.Opts);
    if (form == null || form["grant_type"] != "password")
        return Results.Text(Error("unsupported_grant_type", "Only the password grant is supported."), "application/json", statusCode: 400);
    string password = form["password"], loginFrom = h.Request.Query["loginFrom"];
    lock (db)
    {
        var u = db.FindUser(form["username"]);
        var ok = u != null && (password == "" ? u.External && Store.Eq(loginFrom, "facebook") : u.Password == Store.Hash(u, password));
        if (!ok)
            return Results.Text(Error("invalid_grant", "The user name or password is incorrect."), "application/json", statusCode: 400);
        if (u.IsBlocked)
            return Results.Text(Error("user_blocked", u.BlockReason ?? "Your account is blocked."), "application/json", statusCode: 400);
        var token = Guid.NewGuid().ToString("N");
        db.Tokens[token] = u.Id;
        u.LastLogin = Store.Now;
        u.Device = h.Request.QueryString.Value;
        var rated = db.Reviews.Where(r => r.CustomerId == u.CustomerId && r.CustomerRating != null).Select(r => r.CustomerRating.Value).ToList();
        var body = new JsonObject
        {
            ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = 1209599, ["userName"] = u.UserName,
            ["userType"] = "Customer", ["clientId"] = "1", ["firstName"] = u.FirstName, ["lastName"] = u.LastName,
            ["rating"] = rated.Count == 0 ? "0" : rated.Average().ToString("0.0", null),
            ["reviewcount"] = rated.Count.ToString(), ["email"] = u.Email, ["mobile"] = u.Mobile, ["homePhone"] = u.HomePhone,
            ["isAdministrator"] = "False", ["street"] = u.Street, ["street2"] = u.Street2, ["area"] = u.Area,
            ["country"] = db.Client.S("Country"), ["clientName"] = db.Client.S("Name"), ["currency"] = db.Client.S("Currency"),
            ["customerId"] = u.CustomerId.ToString(), ["userId"] = u.Id.ToString(), ["prefix"] = u.Prefix,
            ["profilePicture"] = u.ProfilePicture, ["landMark"] = u.Landmark, ["permissions"] = "",
            ["mobileVersion"] = cfg["Mobile:Version"] ?? "19.11.29.1", ["mobileMinVersion"] = cfg["Mobile:MinVersion"] ?? "19.11.29.1",
            ["addresses"] = System.Text.Json.JsonSerializer.Serialize(db.Addresses.Where(a => a.CustomerId == u.CustomerId), Json.Opts),
            ["phones"] = System.Text.Json.JsonSerializer.Serialize(db.Phones.Where(p => p.CustomerId == u.CustomerId), Json.Opts)
        };
        return Results.Text(body.ToJsonString(Json.Opts), "application/json");
    }
});

app.MapPost("/api/command/{name}", async (string name, HttpContext h) =>
{
    var q = Json.Parse(await new StreamReader(h.Request.Body).ReadToEndAsync());
    if (q["Data"] is JsonValue v && v.TryGetValue(out string inner)) q = Json.Parse(inner);
    if (!commands.TryGetValue(name, out var cmd)) return Reply(new { Errors = new[] { "Unknown command " + name }, Status = "NotFound" }, 404);
    lock (db)
    {
        var user = UserOf(h);
        if (user == null && !cmd.Anonymous) return Reply(unauthorized, 401);
        try { return Reply(cmd.Run(new Ctx(db, q, user))); }
        catch (Fail f)
        {
            var body = new JsonObject { ["Errors"] = new JsonArray(f.Errors.Select(e => (JsonNode)e).ToArray()), ["Status"] = "Error" };
            if (cmd.Flag == "SaveResults") body["Results"] = Json.Node(Commands.Saved(false, Guid.Empty, f.Errors));
            else if (cmd.Flag != "") body[cmd.Flag] = false;
            return Reply(body);
        }
    }
});

// The profile picture upload: one part whose field and file name are the picture's name.
app.MapPost("/Storage/SaveMobile", async (HttpContext h) =>
{
    if (UserOf(h) == null) return Reply(unauthorized, 401);
    var file = (await h.Request.ReadFormAsync()).Files.FirstOrDefault();
    var name = Path.GetFileName(file?.FileName ?? "");
    if (name == "" || name.Contains("..")) return Reply(new { Success = false, Errors = new[] { "A file is required" } }, 400);
    using var bytes = new MemoryStream();
    await file.CopyToAsync(bytes);
    lock (db) db.Files[name] = bytes.ToArray();
    return Reply(new { Success = true, FileName = name });
});

// The device's zipped SQLite file; the latest one per user is kept.
app.MapPost("/Storage/SaveSqlLiteDb", async (HttpContext h) =>
{
    var user = UserOf(h);
    if (user == null) return Reply(unauthorized, 401);
    var file = (await h.Request.ReadFormAsync()).Files.FirstOrDefault();
    if (file == null) return Reply(new { Success = false, Errors = new[] { "A file is required" } }, 400);
    using var bytes = new MemoryStream();
    await file.CopyToAsync(bytes);
    lock (db) db.DbUploads[user.Id] = bytes.ToArray();
    return Reply(new { Success = true, Size = bytes.Length });
});

// The lead detail page's query-string search: the CustomerLeadDetailViewModel, with the raw model as Data.
app.MapMethods("/api/Lead/DetailSearch", new[] { "GET", "POST" }, (HttpContext h) =>
{
    lock (db)
    {
        var user = UserOf(h);
        if (user == null) return Reply(unauthorized, 401);
        try { return Reply(Commands.DetailSearch(new Ctx(db, new JsonObject(), user), Guid.TryParse(h.Request.Query["leadId"], out var id) ? id : Guid.Empty)); }
        catch (Fail f) { return Reply(new { Errors = f.Errors, Status = "Error" }); }
    }
});

app.Run();
