// Stand-in for the app's own server, which can't be had: the in-memory store behind it, loaded at
// start from seed.json beside the binary, and the JSON helpers the commands use.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Backend;

class User
{
    public Guid Id, CustomerId, CityId;
    public string UserName, Email, Password, FirstName, LastName, Mobile, HomePhone, Street, Street2, Postcode, Area,
        City, Landmark, Prefix = "", ProfilePicture = "", BlockReason, Device;
    public bool External, IsBlocked;
    public DateTime LastLogin;
    public double? Latitude, Longitude, Accuracy;
    public string FullName => $"{FirstName} {LastName}".Trim();
}

class Address
{
    public Guid Id;
    public Guid? CustomerId;
    public string Name, AddressLine1, AddressLine2, Landmark, City, State, Country, Zip, Area, AddressType;
    public double? Latitude, Longitude, Accuracy;
    public bool IsDefault;
    public int ClientId = 1;
}

class Phone
{
    public Guid Id;
    public Guid? CustomerId;
    public string PhoneNumber, PhoneType;
    public bool IsPrimary;
    public int ClientId = 1;
}

class Crew
{
    public Guid Id;
    public string Name, BusinessName, CompanyName, BusinessDescription, Experience, Phone, Email, Website, ProfileImage,
        Line1, Area, City;
    public double? Latitude, Longitude;
    public List<string> ServiceAreas = new(), Portfolio = new(), Skills = new();
    public List<Guid> SubProgramIds = new();
    public Dictionary<Guid, double> Rates = new();
    public bool IsActive = true;
    public int ViewCount;
    public string FullAddress => Store.Join(Line1, Area, City);
}

class Review
{
    public Guid Id, JobId, OrderId, EmployeeId, CustomerId;
    public string Customer, EmployeeReview, CustomerReview;
    public double EmployeeRating;
    public double? CustomerRating;
    public DateTime DateCreated;
}

/// <summary>A labour ("Labor") or material ("Material") line of a lead, estimate or order.</summary>
class Line
{
    public Guid Id = Guid.NewGuid();
    public Guid? ServiceId;
    public string Name, Code = "Labor", Unit = "Each";
    public double Quantity = 1, Amount;
    public double? OrignalAmount;
    public double Total => Quantity * Amount;
    public Line Copy() => (Line)MemberwiseClone();
}

class Site
{
    public Guid AddressId, ZoneId;
    public string AddressType, Line1, Line2, Landmark, City, Area, State, Country = "Pakistan", Zip;
    public double? Latitude, Longitude, Accuracy;
}

class QA { public string Question, QuestionUrdu, Answer; }

class Lead
{
    public Guid Id, CustomerId, SubProgramId;
    public Guid? ForEmployeeId, OrderId;
    public long Number;
    public string Status = "In Market Place", Description, Timeframe, PaymentType = "Fixed", CancelReason, CancelDescription;
    public bool IsActive = true;
    public DateTime Created, ProspectStartDate;
    public DateTime? ProspectEndDate;
    public int ViewCount;
    public Site Site = new();
    public List<Line> Lines = new();
    public List<QA> Answers = new();
}

class Estimate
{
    public Guid Id, LeadId, EmployeeId;
    public DateTime Created, InstallDate;
    public string PaymentType = "Fixed", Guarantee = "30 days", JobDetail;
    public List<Line> Lines = new();
    public bool IsHired, IsClosed;
}

class Order
{
    public Guid Id, JobId, LeadId, CustomerId, EmployeeId;
    public Guid? EstimateId;
    public string OrderNbr, Status = "In Progress", TimeFrame, PaymentType = "Fixed", Guarantee = "30 days", CancelReason,
        CancelDescription, LaborDetails, MaterialDetails, Comments;
    public bool IsActive = true;
    public DateTime Created, StartDate;
    public DateTime? EndDate;
    public List<Line> Lines = new();
    public double LaborCost, MaterialCost;
    public double? FinalAmount;
}

class Note
{
    public Guid Id;
    public Guid? LeadId, OrderId, AuthorId;
    public string NoteType = "General", Message, AuthorName, AuthorImage;
    public bool FromCustomer;
    public DateTime Date;
}

class Image
{
    public Guid Id;
    public Guid? LeadId, OrderId;
    public string ImageSource, Name, Owner, CreatedBy;
    public DateTime Created;
    public bool IsVerified;
}

class Issue
{
    public Guid Id, CustomerId;
    public Guid? OrderId, LeadId;
    public string Name, Description, Priority;
    public DateTime Created;
}

/// <summary>The whole store. Catalogue and geography stay as the seed's JSON, in the app's wire shape.</summary>
class Store
{
    public JsonObject Client;
    public JsonArray States, Cities, Areas, Categories, Programs, FeaturePrograms, SubPrograms, Services, Surveys;
    public Dictionary<string, List<string>> ValueTypes = new();
    public List<User> Users = new();
    public List<Address> Addresses = new();
    public List<Phone> Phones = new();
    public List<Crew> Crews = new();
    public List<Review> Reviews = new();
    public List<Lead> Leads = new();
    public List<Estimate> Estimates = new();
    public List<Order> Orders = new();
    public List<Note> Notes = new();
    public List<Image> Images = new();
    public List<Issue> Issues = new();
    [JsonIgnore] public Dictionary<string, Guid> Tokens = new();
    [JsonIgnore] public Dictionary<string, byte[]> Files = new(StringComparer.OrdinalIgnoreCase);
    [JsonIgnore] public Dictionary<Guid, byte[]> DbUploads = new();
    [JsonIgnore] public Dictionary<string, string> SmsCodes = new();
    [JsonIgnore] public long NextLead;
    [JsonIgnore] public int NextOrder;
    [JsonIgnore] public string SmsToken;

    public static Store Load(string path)
    {
        var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json.Opts);
        foreach (var u in s.Users) u.Password = string.IsNullOrEmpty(u.Password) ? "" : Hash(u, u.Password);
        s.NextLead = s.Leads.Select(l => l.Number).DefaultIfEmpty(100000).Max() + 1;
        s.NextOrder = s.Orders.Select(o => int.Parse(o.OrderNbr)).DefaultIfEmpty(500000).Max() + 1;
        return s;
    }

    public static string Hash(User u, string password) =>
        Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password ?? "", u.Id.ToByteArray(), 10000, HashAlgorithmName.SHA256, 32));

    public static bool Blank(string s) => string.IsNullOrWhiteSpace(s);
    public static bool Eq(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    public static string Join(params string[] parts) => string.Join(", ", parts.Where(p => !Blank(p)));
    public static DateTime Now => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

    /// <summary>Pakistani numbers compare in their local form: +92 / 0092 / 92 become a leading 0.</summary>
    public static string Mobile(string m)
    {
        var d = new string((m ?? "").Where(char.IsDigit).ToArray());
        if (d.StartsWith("0092")) d = "0" + d[4..];
        else if (d.StartsWith("92") && d.Length == 12) d = "0" + d[2..];
        return d;
    }

    public static string TimeAgo(DateTime d)
    {
        var t = Now - d;
        static string Ago(double n, string unit) => $"{(int)n} {unit}{((int)n == 1 ? "" : "s")} ago";
        if (t.TotalMinutes < 1) return "just now";
        if (t.TotalHours < 1) return Ago(t.TotalMinutes, "minute");
        if (t.TotalDays < 1) return Ago(t.TotalHours, "hour");
        return t.TotalDays < 30 ? Ago(t.TotalDays, "day") : d.ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
    }

    public static string Color(string status) => status switch
    {
        "In Review" => "#F5A623", "In Market Place" => "#4A90E2", "Invited" => "#9013FE", "Cancel" => "#D0021B",
        "In Progress" => "#7ED321", "Done" => "#417505", _ => "#9B9B9B"
    };

    /// <summary>Totals of §7.0 rule 5: what the bill shows. A final amount set on completion replaces the total.</summary>
    public static (double Lab, double Mat, double Sub, double Disc, double Cust) Totals(IEnumerable<Line> lines, double? final = null)
    {
        double lab = lines.Where(x => x.Code != "Material").Sum(x => x.Total), mat = lines.Where(x => x.Code == "Material").Sum(x => x.Total);
        double sub = lines.Sum(x => x.Quantity * (x.OrignalAmount ?? x.Amount)), cust = final ?? lab + mat, disc = sub - (lab + mat);
        return (lab, mat, cust + disc, disc, cust);
    }

    public JsonNode Sub(Guid id) => SubPrograms.FirstOrDefault(x => x.G("Id") == id);
    public JsonNode Svc(Guid id) => Services.FirstOrDefault(x => x.G("Id") == id);
    public JsonNode Prog(Guid id) => Programs.FirstOrDefault(x => x.G("Id") == id);
    public JsonNode CityNamed(string name) => Cities.FirstOrDefault(x => Eq(x.S("Name"), name));
    public JsonNode Question(Guid id) => Surveys.SelectMany(s => s.A("Questions")).FirstOrDefault(q => q.G("Id") == id);
    public string SubName(Guid id) => Sub(id).S("SubProgramName");
    public Crew CrewOf(Guid? id) => Crews.FirstOrDefault(w => w.Id == id);
    public Lead LeadOf(Guid id) => Leads.FirstOrDefault(l => l.Id == id);
    public Review ReviewOf(Order o) => Reviews.FirstOrDefault(r => r.JobId == o.JobId);

    public User FindUser(string login) => Blank(login) ? null : Users.FirstOrDefault(u =>
        Eq(u.UserName, login) || Eq(u.Email, login) || (Mobile(login).Length > 0 && Mobile(u.Mobile) == Mobile(login)));

    public (double Avg, int Count) Rating(Guid crewId)
    {
        var r = Reviews.Where(x => x.EmployeeId == crewId).Select(x => x.EmployeeRating).ToList();
        return (r.Count == 0 ? 0 : Math.Round(r.Average(), 2), r.Count);
    }

    public Guid ZoneOf(string city, string area)
    {
        var c = CityNamed(city);
        return c == null ? Guid.Empty : Areas.FirstOrDefault(a => a.G("CityId") == c.G("Id") && Eq(a.S("Name"), area)).G("Id");
    }

    public Site SiteOf(Address a) => new()
    {
        AddressId = a.Id, AddressType = a.AddressType, Line1 = a.AddressLine1, Line2 = a.AddressLine2, Landmark = a.Landmark,
        City = a.City, Area = a.Area, State = a.State, Country = a.Country ?? "Pakistan", Zip = a.Zip, Latitude = a.Latitude,
        Longitude = a.Longitude, Accuracy = a.Accuracy, ZoneId = ZoneOf(a.City, a.Area)
    };
}

/// <summary>A business failure: answered with HTTP 200, the command's flag false and these Errors.</summary>
class Fail(params string[] errors) : Exception(string.Join(", ", errors))
{
    public string[] Errors = errors;
}

/// <summary>Lenient reading of the app's Newtonsoft JSON: case-insensitive names, numbers or strings, dates with or
/// without an offset. Paths are dotted ("Model.LeadId").</summary>
static class Json
{
    public static readonly JsonSerializerOptions Opts = new()
    {
        IncludeFields = true, PropertyNameCaseInsensitive = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        NumberHandling = JsonNumberHandling.AllowReadingFromString, Converters = { new DateConverter() }
    };
    static readonly JsonNodeOptions NodeOpts = new() { PropertyNameCaseInsensitive = true };

    public static JsonNode Parse(string text)
    {
        try { return JsonNode.Parse(text ?? "", NodeOpts) as JsonObject ?? new JsonObject(NodeOpts); }
        catch (JsonException) { return new JsonObject(NodeOpts); }
    }

    public static JsonObject Node(object o) => o as JsonObject ?? JsonSerializer.SerializeToNode(o, Opts).AsObject();

    public static JsonNode N(this JsonNode n, string path)
    {
        if (path == "") return n;
        foreach (var k in path.Split('.')) n = n is JsonObject o && o.TryGetPropertyValue(k, out var v) ? v : null;
        return n;
    }

    public static string S(this JsonNode n, string path = "") => n.N(path) switch
    {
        JsonValue v when v.TryGetValue(out string s) => s,
        JsonValue v => v.ToJsonString(),
        _ => null
    };

    public static Guid G(this JsonNode n, string path) => Guid.TryParse(n.S(path), out var g) ? g : Guid.Empty;
    public static double? Dn(this JsonNode n, string path) =>
        double.TryParse(n.S(path), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
    public static double D(this JsonNode n, string path) => n.Dn(path) ?? 0;
    public static bool B(this JsonNode n, string path) => bool.TryParse(n.S(path), out var b) && b;
    public static DateTime T(this JsonNode n, string path) => DateConverter.Read(n.S(path));
    public static IEnumerable<JsonNode> A(this JsonNode n, string path) => (n.N(path) as JsonArray ?? new JsonArray()).Where(x => x != null);
}

/// <summary>Dates go out as local ISO without an offset. The seed may write "D-3 10:30": three days before today.</summary>
class DateConverter : JsonConverter<DateTime>
{
    public static DateTime Read(string s)
    {
        if (Store.Blank(s)) return default;
        if (s[0] == 'D')
        {
            var p = s[1..].Split(' ');
            var d = DateTime.Today.AddDays(p[0] == "" ? 0 : int.Parse(p[0], CultureInfo.InvariantCulture));
            return p.Length > 1 ? d + TimeSpan.Parse(p[1], CultureInfo.InvariantCulture) : d.AddHours(9);
        }
        // The wall-clock time the user picked is kept; an offset, if any, is dropped.
        return DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var t) ? t.DateTime : default;
    }

    public override DateTime Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => Read(r.GetString());
    public override void Write(Utf8JsonWriter w, DateTime v, JsonSerializerOptions o) =>
        w.WriteStringValue(v.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
}
