// Stand-in for the app's own server, which can't be had: the api/command handlers for the account, profile,
// addresses, catalogue, crews and customer services. Each answers the fields of the app's response class.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static Backend.Store;

namespace Backend;

/// <summary>One request: the store, the unwrapped command JSON and the token's user (null when anonymous).</summary>
record Ctx(Store Db, JsonNode Q, User U)
{
    /// <summary>The request's Model, for the commands that wrap their payload in one.</summary>
    public JsonNode M => Q.N("Model") ?? Q;

    public Lead MyLead(Guid id) => Db.Leads.FirstOrDefault(l => l.Id == id && l.CustomerId == U.CustomerId) ?? throw new Fail("Lead not found");

    /// <summary>An order by its id or its job's id.</summary>
    public Order MyOrder(Guid id) =>
        Db.Orders.FirstOrDefault(o => (o.Id == id || o.JobId == id) && o.CustomerId == U.CustomerId) ?? throw new Fail("Order not found");

    public IEnumerable<Address> MyAddresses => Db.Addresses.Where(a => a.CustomerId == U.CustomerId);
}

/// <summary>Flag: the response member set false on failure ("SaveResults" for a SaveResults object, "" for none).</summary>
record Cmd(string Flag, bool Anonymous, Func<Ctx, object> Run);

static partial class Commands
{
    static readonly Dictionary<string, Cmd> Table = new(StringComparer.OrdinalIgnoreCase);
    static void On(string name, string flag, Func<Ctx, object> run, bool anonymous = false) => Table[name] = new Cmd(flag, anonymous, run);
    static readonly object Ok = new { Success = true };

    public static object Saved(bool ok, Guid id, string[] errors = null) => new { IsAdd = ok, IsSuccess = ok, Errors = errors ?? [], Id = id };

    public static Dictionary<string, Cmd> All()
    {
        Account();
        Catalogue();
        Projects();
        return Table;
    }

    static object UserModel(Store db, User u)
    {
        var r = db.Reviews.Where(x => x.CustomerId == u.CustomerId && x.CustomerRating != null).Select(x => x.CustomerRating.Value).ToList();
        return new
        {
            u.Id, ClientId = 1, UserType = "Customer", u.FirstName, u.LastName, u.Email, u.Mobile, u.HomePhone, IsAdministrator = false,
            u.Street, u.Street2, u.Postcode, u.Area, Country = db.Client.S("Country"), u.City, ClientName = db.Client.S("Name"),
            u.LastLogin, u.UserName, PermissionSet = "", Currency = db.Client.S("Currency"), u.Prefix, u.ProfilePicture,
            CustomerId = (Guid?)u.CustomerId, u.Landmark, Rating = r.Count == 0 ? "0" : r.Average().ToString("0.0"), ReviewCount = r.Count.ToString()
        };
    }

    /// <summary>The token's user, after checking that a Model.UserName, if sent, names that same user.</summary>
    static User Me(Ctx c)
    {
        var name = c.M.S("UserName");
        if (!Blank(name) && c.Db.FindUser(name) != c.U) throw new Fail("Not allowed");
        return c.U;
    }

    static void Names(User u, JsonNode m)
    {
        string first = m.S("FirstName")?.Trim(), last = m.S("LastName")?.Trim();
        if (Blank(first) || Blank(last)) throw new Fail("First and last name are required");
        if (!Regex.IsMatch(first + last, @"^[\p{L} .'-]+$")) throw new Fail("Names may hold letters and spaces only");
        (u.FirstName, u.LastName) = (first, last);
    }

    static void SetMobile(Store db, User u, string mobile)
    {
        var m = Mobile(mobile);
        if (m.Length < 10) throw new Fail("Please enter a valid mobile number");
        if (db.Users.Any(x => x != u && Mobile(x.Mobile) == m)) throw new Fail("Mobile number already exists");
        u.Mobile = m;
        SetPhone(db, u, "Mobile", m);
    }

    static void SetPhone(Store db, User u, string type, string number)
    {
        var p = db.Phones.FirstOrDefault(x => x.CustomerId == u.CustomerId && x.PhoneType == type);
        if (p == null) db.Phones.Add(p = new Phone { Id = Guid.NewGuid(), CustomerId = u.CustomerId, PhoneType = type, IsPrimary = type == "Mobile" });
        p.PhoneNumber = number;
    }

    static void Account()
    {
        On("GetRegisteredUser", "", c =>
        {
            var u = c.Db.Users.FirstOrDefault(x => Eq(x.Email, c.Q.S("Email")));
            return new
            {
                RegisteredUser = u == null ? null : new
                {
                    u.UserName, Type = "Customer", ClientId = 1, u.FirstName, u.LastName, u.Email, MobilePhone = u.Mobile,
                    Address = c.Db.Addresses.FirstOrDefault(a => a.CustomerId == u.CustomerId)?.AddressLine1, u.Area, u.City, u.CityId,
                    u.ProfilePicture, Latitude = u.Latitude ?? 0, Longitude = u.Longitude ?? 0, Accuracy = u.Accuracy ?? 0, Altitude = 0.0
                }
            };
        }, true);

        On("UpdateRegistration", "Success", c =>
        {
            var m = c.M;
            var email = m.S("Email")?.Trim().ToLowerInvariant();
            string password = m.S("Password"), mobile = Mobile(m.S("MobilePhone"));
            var u = new User { Id = Guid.NewGuid(), CustomerId = Guid.NewGuid(), UserName = email, Email = email, LastLogin = Now };
            Names(u, m);
            if (!Regex.IsMatch(email ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) throw new Fail("Please enter a valid e-mail");
            if (c.Db.Users.Any(x => Eq(x.Email, email))) throw new Fail("E-mail already registered");
            if (mobile != "" && mobile.Length < 10) throw new Fail("Please enter a valid mobile number");
            if (mobile != "" && c.Db.Users.Any(x => Mobile(x.Mobile) == mobile)) throw new Fail("Mobile number already exists");
            if (!Blank(password) && (password.Length < 6 || password != m.S("ConfirmPassword")))
                throw new Fail("The password needs 6 characters or more and must match its confirmation");
            var city = c.Db.Cities.FirstOrDefault(x => x.G("Id") == m.G("CityId")) ?? c.Db.CityNamed(m.S("City"));
            (u.City, u.CityId, u.Area, u.Street) = (city.S("Name") ?? m.S("City"), city.G("Id"), m.S("Area"), m.S("Address"));
            (u.Latitude, u.Longitude, u.Accuracy) = (m.Dn("Latitude"), m.Dn("Longitude"), m.Dn("Accuracy"));
            (u.External, u.Password, u.ProfilePicture) = (Blank(password), Blank(password) ? "" : Hash(u, password), m.S("ProfilePicture") ?? "");
            c.Db.Users.Add(u);
            if (mobile != "") SetMobile(c.Db, u, mobile);
            if (!Blank(u.Street))
                c.Db.Addresses.Add(new Address
                {
                    Id = Guid.NewGuid(), CustomerId = u.CustomerId, Name = "Home", AddressType = "Home", AddressLine1 = u.Street, Area = u.Area,
                    City = u.City, State = c.Db.States.FirstOrDefault(s => s.G("Id") == city.G("StateId")).S("Name"), Country = "Pakistan",
                    Latitude = u.Latitude, Longitude = u.Longitude, Accuracy = u.Accuracy, IsDefault = true
                });
            return new { Success = true, u.UserName };
        }, true);

        On("GetValidEmail", "IsValid", c =>
        {
            var email = c.Q.S("Email")?.Trim();
            var exists = c.Db.Users.Any(u => Eq(u.Email, email));
            return new { IsValid = !exists && Regex.IsMatch(email ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$"), IsSuccess = true, UserExists = exists };
        }, true);

        On("GetValidMobileNoCustomer", "IsValid", c =>
        {
            var m = Mobile(c.Q.S("mobileNo"));
            var exists = m != "" && (c.Db.Users.Any(u => Mobile(u.Mobile) == m) || c.Db.Phones.Any(p => Mobile(p.PhoneNumber) == m));
            return new { IsValid = m.Length >= 10 && !exists, Exists = exists, IsSuccessful = m.Length >= 10 && !exists };
        }, true);

        // Both ChangePasswordModel (forgot password, with the SMS code) and the profile's change-password model.
        On("ChangeUserPassword", "Success", c =>
        {
            var m = c.M;
            var name = m.S("UserName");
            var u = (Blank(name) ? c.U : c.Db.FindUser(name)) ?? throw new Fail("User not found");
            if (c.U != null && c.U != u) throw new Fail("Not allowed");
            var old = m.S("OldPassword") ?? m.S("CurrentPassword");
            if (c.U != null && old != null && Hash(u, old) != u.Password) throw new Fail("The current password is incorrect");
            if (c.U == null && c.Db.SmsCodes.TryGetValue(Mobile(u.Mobile), out var code) && m.D("MobileVerificationCode") != double.Parse(code))
                throw new Fail("The verification code is incorrect");
            var password = m.S("Password") ?? m.S("NewPassword");
            if (Blank(password) || password.Length < 6 || password != m.S("ConfirmPassword"))
                throw new Fail("The password needs 6 characters or more and must match its confirmation");
            (u.Password, u.External) = (Hash(u, password), false);
            c.Db.SmsCodes.Remove(Mobile(u.Mobile));
            return Ok;
        }, true);

        // No phone receives it here: the number and text go to the server's console.
        On("SmsSender", "IsSuccess", c =>
        {
            string to = c.Q.S("To"), text = c.Q.S("Message");
            if (c.Q.S("Token") != c.Db.SmsToken) throw new Fail("Invalid SMS token");
            if (Blank(to) || Blank(text)) throw new Fail("A number and a message are required");
            Console.WriteLine($"SMS to {to}: {text}");
            var code = Regex.Match(text, @"\b\d{4,6}\b");
            if (code.Success) c.Db.SmsCodes[Mobile(to)] = code.Value;
            return new { IsSuccess = true };
        }, true);

        On("UserProfile", "", c =>
        {
            var name = c.Q.S("UserName");
            var u = Blank(name) ? c.U : c.Db.FindUser(name);
            if (u != c.U) throw new Fail("Not allowed");
            return new { model = UserModel(c.Db, u) };
        });

        On("UpdateUserProfile", "Success", c =>
        {
            var (u, m) = (Me(c), c.M);
            Names(u, m);
            (u.HomePhone, u.Street, u.Street2, u.Postcode, u.Landmark) = (m.S("HomePhone"), m.S("Street"), m.S("Street2"), m.S("Postcode"), m.S("Landmark"));
            if (!Blank(m.S("Mobile")) && Mobile(m.S("Mobile")) != Mobile(u.Mobile)) SetMobile(c.Db, u, m.S("Mobile"));
            if (!Blank(m.S("City")) && c.Db.CityNamed(m.S("City")) is JsonNode city) (u.City, u.CityId) = (city.S("Name"), city.G("Id"));
            if (!Blank(m.S("Area"))) u.Area = m.S("Area");
            return Ok;
        });

        On("UpdateUserName", "Success", c => { Names(Me(c), c.M); return Ok; });

        On("UpdateUserHomePhone", "Success", c =>
        {
            var u = Me(c);
            u.HomePhone = c.M.S("HomePhone")?.Trim();
            SetPhone(c.Db, u, "Home", u.HomePhone);
            return Ok;
        });

        On("UpdateUserMobile", "Success", c => { SetMobile(c.Db, Me(c), c.M.S("Mobile")); return Ok; });

        On("UpdateUserCity", "Success", c =>
        {
            var u = Me(c);
            var city = c.Db.CityNamed(c.M.S("City")) ?? throw new Fail("Unknown city");
            (u.City, u.CityId) = (city.S("Name"), city.G("Id"));
            return Ok;
        });

        On("ProfilePicture", "Success", c =>
        {
            var u = Me(c);
            u.ProfilePicture = c.Q.S("ProfilePicture") ?? "";
            return Ok;
        });

        // Adds, or edits when Id names one of the customer's addresses. IsAdd is true for both: the app only
        // stores its local copy when it is.
        On("AddCustomerAddress", "SaveResults", c =>
        {
            var q = c.Q;
            string line1 = q.S("AddressLine1"), area = q.S("Area");
            if (Blank(line1) || Blank(q.S("City")) || Blank(area)) throw new Fail("Address, city and area are required");
            var city = c.Db.CityNamed(q.S("City")) ?? throw new Fail("Unknown city");
            var id = q.G("Id");
            var a = c.Db.Addresses.FirstOrDefault(x => id != Guid.Empty && x.Id == id);
            if (a != null && a.CustomerId != c.U.CustomerId) throw new Fail("Not allowed");
            if (a == null)
                c.Db.Addresses.Add(a = new Address
                {
                    Id = id == Guid.Empty ? Guid.NewGuid() : id, CustomerId = c.U.CustomerId, IsDefault = !c.MyAddresses.Any()
                });
            a.Name = Blank(q.S("AddressName")) ? "Home" : q.S("AddressName");
            a.AddressType = Blank(q.S("AddressType")) ? "Home" : q.S("AddressType");
            (a.AddressLine1, a.AddressLine2, a.Area, a.Landmark, a.Zip, a.City) = (line1, q.S("AddressLine2"), area, q.S("Landmark"), q.S("Zip"), city.S("Name"));
            a.State = Blank(q.S("State")) ? c.Db.States.FirstOrDefault(s => s.G("Id") == city.G("StateId")).S("Name") : q.S("State");
            a.Country = Blank(q.S("Country")) ? "Pakistan" : q.S("Country");
            return new { Results = Saved(true, a.Id) };
        });

        On("RemoveCustomerAddress", "Result", c =>
        {
            var cid = c.Q.G("CustomerId");
            var a = c.MyAddresses.FirstOrDefault(x => x.Id == c.Q.G("AddressId") && (cid == Guid.Empty || cid == c.U.CustomerId));
            return new { Result = a != null && c.Db.Addresses.Remove(a) };
        });

        On("UpdateCustomerLocation", "Success", c =>
        {
            var m = c.M;
            if (Math.Abs(m.D("Latitude")) > 90 || Math.Abs(m.D("Longitude")) > 180) throw new Fail("Invalid location");
            (c.U.Latitude, c.U.Longitude, c.U.Accuracy) = (m.Dn("Latitude"), m.Dn("Longitude"), m.Dn("Accuracy"));
            return Ok;
        });

        On("GetCustomerReviews", "", c =>
        {
            var id = c.Q.G("CustomerId");
            if (id != Guid.Empty && id != c.U.CustomerId) throw new Fail("Not allowed");
            // Only the reviews where the pro rated the customer; the customer's own rating of the pro shares the record.
            return new { Data = c.Db.Reviews.Where(r => r.CustomerId == c.U.CustomerId && r.CustomerRating != null).OrderByDescending(r => r.DateCreated).Select(r => RatingModel(c.Db, r)) };
        });

        // The customer-support message (IssueSubmission) and the problem report (SaveIssue) share one store.
        Func<Ctx, object> issue = c =>
        {
            var m = c.M;
            string name = m.S("Name") ?? m.S("Title") ?? m.S("Subject"), text = m.S("Description") ?? m.S("Message") ?? m.S("Note");
            if (Blank(name) && Blank(text)) throw new Fail("Please describe the problem");
            Guid lead = m.G("LeadId"), order = m.G("OrderId");
            if (lead != Guid.Empty) c.MyLead(lead);
            if (order != Guid.Empty) c.MyOrder(order);
            var i = new Issue
            {
                Id = Guid.NewGuid(), CustomerId = c.U.CustomerId, Name = name ?? "Customer support", Description = text,
                LeadId = lead == Guid.Empty ? null : lead, OrderId = order == Guid.Empty ? null : order, Priority = m.S("Priority") ?? "Medium", Created = Now
            };
            c.Db.Issues.Add(i);
            return new { Results = Saved(true, i.Id) };
        };
        On("IssueSubmission", "SaveResults", issue);
        On("SaveIssue", "SaveResults", issue);
    }

    static object RatingModel(Store db, Review r)
    {
        var o = db.Orders.FirstOrDefault(x => x.JobId == r.JobId);
        return new
        {
            r.JobId, r.Customer, Employee = db.CrewOf(r.EmployeeId)?.BusinessName, EmployeeRating = (decimal?)r.EmployeeRating, r.EmployeeReview,
            CustomerRating = (decimal?)r.CustomerRating, r.CustomerReview, r.DateCreated, Rating = r.EmployeeRating, Comment = r.EmployeeReview,
            JobTitle = o == null ? null : db.SubName(db.LeadOf(o.LeadId)?.SubProgramId ?? Guid.Empty), CustomerName = r.Customer
        };
    }

    static void Catalogue()
    {
        On("GetMobileHomeData", "", c =>
        {
            var db = c.Db;
            var featured = db.FeaturePrograms.Select(f =>
            {
                var subs = db.SubPrograms.Where(s => s.G("FeaturedProgramId") == f.G("Id")).ToList();
                var o = f.DeepClone().AsObject();
                o["SelectedSubPrograms"] = string.Join(",", subs.Select(s => s.S("Id")));
                o["SubProgramModel"] = new JsonArray(subs.Select(s => s.DeepClone()).ToArray());
                return o;
            });
            return new { Data = new { db.Categories, FeaturePrograms = featured, db.SubPrograms, db.Programs, db.Cities, db.States, db.Areas } };
        }, true);

        On("GetAllCities", "", c => new { Cities = c.Db.Cities.OrderByDescending(x => x.D("SortingOrder")) }, true);

        On("GetAllZones", "", c => new
        {
            Zones = c.Db.Areas.Where(a => a.G("CityId") == c.Q.G("CityId")).OrderBy(a => a.S("Name"))
        }, true);

        On("GetValueType", "", c => new
        {
            Data = (c.Db.ValueTypes.FirstOrDefault(v => Eq(v.Key, c.Q.S("ValueType"))).Value ?? []).Select(n => new { Name = n, Value = n, Description = n })
        }, true);

        // An unknown sub-program gets empty lists and no error: any error makes the request wizard give up.
        On("GetSubProgramServices", "", c =>
        {
            var id = c.Q.G("SubProgramId");
            var sub = c.Db.Sub(id);
            var services = c.Db.Services.Where(s => s.G("SubProgramId") == id).OrderBy(s => s.D("SortingOrder")).Select(s =>
            {
                var o = s.DeepClone().AsObject();
                (o["IsSelected"], o["Quantity"], o["ShowQuantityStep"], o["TotalAmount"]) = (false, 1, sub.B("ShowQuantityStep"), s.Dn("FixedRate"));
                return o;
            });
            var surveys = c.Db.Surveys.Where(s => s.G("SubProgramId") == id).Select(s =>
            {
                var o = s.DeepClone().AsObject();
                o["Questions"] = new JsonArray(s.A("Questions").OrderBy(x => x.D("SortingOrder")).Select(x => x.DeepClone()).ToArray());
                return o;
            });
            return new { Services = services, Survey = surveys, Status = sub == null ? "NotFound" : "OK" };
        }, true);

        On("GetSurveyForCustomer", "Result", c =>
        {
            var type = c.Q.S("SurveyType") switch { "Pre" => 1, "Post" => 2, _ => c.Q.D("SurveyType") };
            return new { Result = c.Db.Surveys.Any(s => s.G("SubProgramId") == c.Q.G("SubProgramId") && s.D("SurveyType") == type) };
        }, true);

        On("GetCrew", "", c =>
        {
            var w = c.Db.CrewOf(c.Q.G("CrewId")) ?? throw new Fail("Crew not found");
            var sid = c.Q.G("SubProgramId");
            return new { Data = CrewModel(c.Db, w, sid == Guid.Empty ? w.SubProgramIds : [sid]) };
        }, true);

        // ProgramId may hold a program's id or a sub-program's.
        On("GetCrews", "", c =>
        {
            var id = c.Q.G("ProgramId");
            var wanted = c.Db.SubPrograms.Where(s => s.G("ProgramId") == id || s.G("Id") == id).Select(s => s.G("Id")).ToList();
            return new
            {
                Data = c.Db.Crews.Where(w => w.IsActive && w.SubProgramIds.Any(wanted.Contains))
                    .OrderByDescending(w => c.Db.Rating(w.Id).Avg).ThenByDescending(w => c.Db.Rating(w.Id).Count)
                    .Select(w => CrewModel(c.Db, w, w.SubProgramIds.Where(wanted.Contains).ToList()))
            };
        }, true);

        // Crews offering any of the services (all of them ranks first) in the area, free at that date and time.
        On("GetCrewsByServicesAndArea", "", c =>
        {
            var ids = c.Q.A("ServiceIds").Select(x => x.G("")).ToList();
            string area = c.Q.S("Area"), slot = c.Q.S("Timeframe");
            var date = c.Q.T("Date").Date;
            var crews = c.Db.Crews.Where(w => w.IsActive && ids.Any(w.Rates.ContainsKey)
                    && (Blank(area) || w.ServiceAreas.Any(a => a.Contains(area.Trim(), StringComparison.OrdinalIgnoreCase)))
                    && !c.Db.Orders.Any(o => o.EmployeeId == w.Id && o.Status == "In Progress" && o.StartDate.Date == date && Eq(o.TimeFrame, slot)))
                .OrderByDescending(w => ids.All(w.Rates.ContainsKey)).ThenByDescending(w => c.Db.Rating(w.Id).Avg);
            return new
            {
                Data = crews.Select(w => new
                {
                    w.Name, w.CompanyName, w.Id, w.BusinessDescription, Rating = (decimal)c.Db.Rating(w.Id).Avg, w.Experience,
                    ImagePath = w.ProfileImage, IsNearToYou = Eq(w.Area, area)
                })
            };
        }, true);

        On("UpdateCrewView", "IsSuccess", c =>
        {
            (c.Db.CrewOf(c.Q.G("EmployeeId")) ?? throw new Fail("Crew not found")).ViewCount++;
            return new { IsSuccess = true };
        }, true);

        On("ReviewCrew", "IsSuccess", c =>
        {
            var m = c.M;
            var o = c.Db.Orders.FirstOrDefault(x => x.JobId == m.G("JobId") || x.Id == m.G("JobId")) ?? throw new Fail("Job not found");
            if (o.CustomerId != c.U.CustomerId || o.EmployeeId != m.G("EmployeeId")) throw new Fail("Not allowed");
            Rate(c, o, m.D("Rating"), m.S("Review"));
            return new { IsSuccess = true };
        });
    }

    /// <summary>One review per job; the crew's rating is the average of its reviews.</summary>
    static void Rate(Ctx c, Order o, double rating, string text)
    {
        if (rating < 1 || rating > 5) throw new Fail("Rating must be between 1 and 5");
        var r = c.Db.ReviewOf(o);
        if (r == null)
            c.Db.Reviews.Add(r = new Review
            {
                Id = Guid.NewGuid(), JobId = o.JobId, OrderId = o.Id, EmployeeId = o.EmployeeId, CustomerId = o.CustomerId, Customer = c.U.FullName,
                DateCreated = Now
            });
        // A record the pro already made keeps its date.
        (r.EmployeeRating, r.EmployeeReview) = (rating, text);
    }

    /// <summary>The app's CrewModel, plus the crew-profile members its pages read (endpoints.md §6).</summary>
    static object CrewModel(Store db, Crew w, List<Guid> subs)
    {
        var (avg, count) = db.Rating(w.Id);
        var services = db.Services.Where(s => w.Rates.ContainsKey(s.G("Id")) && subs.Contains(s.G("SubProgramId"))).ToList();
        var mine = w.SubProgramIds.Select(id => new { Id = id, Name = db.SubName(id) }).ToList();
        return new
        {
            CrewId = w.Id, w.Name, ImgSource = w.ProfileImage, Rating = avg.ToString("0.0#"), Review = count, Address = w.FullAddress,
            Description = w.BusinessDescription, Services = string.Join(", ", services.Select(s => s.S("Name"))), w.Phone, w.Experience,
            Rate = services.Select(s => (decimal?)w.Rates[s.G("Id")]).Min(), SubProgramId = subs.FirstOrDefault(),
            Ratings = db.Reviews.Where(r => r.EmployeeId == w.Id).OrderByDescending(r => r.DateCreated).Take(20).Select(r => RatingModel(db, r)),
            SubPrograms = string.Join(", ", subs.Select(db.SubName)), w.BusinessName, w.CompanyName, w.BusinessDescription,
            ProfileImagePath = w.ProfileImage, w.Email, w.Website, Location = new { w.Line1, w.Area, w.City, w.Latitude, w.Longitude },
            Phones = new[] { new { PhoneNumber = w.Phone } },
            CrewServices = services.Select(s => new { ServiceId = s.G("Id"), Name = s.S("Name"), Rate = w.Rates[s.G("Id")], Unit = s.S("Unit") }),
            Portfolio = w.Portfolio.Select(p => new { PhotoPath = p }),
            ProfessionAndSkills = w.Skills.Select(k => new { Skill = k, RelatedSubPrograms = mine }), w.ServiceAreas, w.ViewCount
        };
    }
}
