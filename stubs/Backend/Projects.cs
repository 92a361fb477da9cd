// Stand-in for the app's own server, which can't be had: the api/command handlers for leads (job requests),
// estimates, orders (hired jobs), their notes, images and locations, and the Projects and Messages lists.
using System.Text.Json.Nodes;
using static Backend.Store;

namespace Backend;

static partial class Commands
{
    static readonly string[] PaymentTypes = ["Fixed", "Hourly", "Daily", "Monthly"];

    /// <summary>The job site: the Inst* fields when sent, else the chosen saved address, else the first one.</summary>
    static Site SiteFrom(Ctx c, JsonNode m)
    {
        if (!Blank(m.S("InstAddress")))
            return new Site
            {
                AddressId = m.G("SelectedAddress"), AddressType = "Home", Line1 = m.S("InstAddress"), Line2 = m.S("InstAddress2"),
                Landmark = m.S("InstLandmark"), City = m.S("InstCity"), Area = m.S("InstArea"), State = m.S("InstState"),
                Country = m.S("InstCountry") ?? "Pakistan", Zip = m.S("InstZip"), Latitude = m.Dn("InstLatitude") ?? m.Dn("Latitude"),
                Longitude = m.Dn("InstLongitude") ?? m.Dn("Longitude"), Accuracy = m.Dn("InstAccuracy"),
                ZoneId = m.G("ZoneId") != Guid.Empty ? m.G("ZoneId") : c.Db.ZoneOf(m.S("InstCity"), m.S("InstArea"))
            };
        var a = c.MyAddresses.FirstOrDefault(x => x.Id == m.G("SelectedAddress")) ?? c.MyAddresses.OrderByDescending(x => x.IsDefault).FirstOrDefault()
            ?? throw new Fail("Please add an address");
        return c.Db.SiteOf(a);
    }

    /// <summary>A catalogue service as a labour line, at the crew's rate when it has one, else the catalogue price.</summary>
    static Line Priced(JsonNode s, double quantity, Crew w)
    {
        var id = s.G("Id");
        var crewRate = w != null && w.Rates.ContainsKey(id);
        return new Line
        {
            ServiceId = id, Name = s.S("Name"), Unit = s.S("Unit") ?? "Each", Quantity = quantity > 0 ? quantity : 1,
            Amount = crewRate ? w.Rates[id] : s.Dn("FixedRate") ?? s.Dn("UnitPrice") ?? 0, OrignalAmount = crewRate ? null : s.Dn("OrignalAmount")
        };
    }

    /// <summary>Selected services of a posted ServiceModel list, priced from the server's catalogue.</summary>
    static List<Line> ServiceLines(Store db, IEnumerable<JsonNode> list, Crew w) =>
        list.Where(x => x.B("IsSelected")).Select(x => (s: db.Svc(x.G("Id")), q: x.D("Quantity"))).Where(x => x.s != null)
            .Select(x => Priced(x.s, x.q, w)).ToList();

    /// <summary>Creates a lead from SaveLeadModel, SaveOrderModel, HireCrewModel or LeadModel (endpoints.md §7.0).</summary>
    static Lead NewLead(Ctx c, JsonNode m, Guid subProgramId, Crew w)
    {
        var db = c.Db;
        if (db.Sub(subProgramId) == null) throw new Fail("Unknown service");
        var site = SiteFrom(c, m);
        var lines = ServiceLines(db, m.A("ServiceList"), w);
        if (lines.Count == 0)
            lines = (m.S("SelectedService") ?? "").Split(',').Select(x => db.Svc(Guid.TryParse(x.Trim(), out var g) ? g : Guid.Empty))
                .Where(s => s != null).Select(s => Priced(s, 1, w)).ToList();
        if (lines.Count == 0 && (!Blank(m.S("LaborDescription")) || m.D("LaborAmount") > 0))
            lines.Add(new Line { Name = m.S("LaborDescription") ?? "Labour", Amount = Math.Max(0, m.D("LaborAmount")) });
        if (!Blank(m.S("MaterialDescription")))
            lines.Add(new Line { Name = m.S("MaterialDescription"), Code = "Material", Amount = Math.Max(0, m.D("MaterialAmount")) });
        var questions = m.A("Questions").ToList();
        foreach (var x in questions.Where(x => Blank(x.S("Answer"))))
            if (db.Question(x.G("Id")).B("IsRequired")) throw new Fail($"{x.S("Name")} is required");
        var start = m.T("ProjectStartDate");
        var l = new Lead
        {
            Id = Guid.NewGuid(), Number = db.NextLead++, CustomerId = c.U.CustomerId, SubProgramId = subProgramId, Created = Now,
            Description = Blank(m.S("OtherDescription")) ? "Please check labor section for project details." : m.S("OtherDescription"),
            ProspectStartDate = start.Year < 2000 ? DateTime.Today : start, Timeframe = m.S("Timeframe"),
            PaymentType = Blank(m.S("PaymentType")) ? "Fixed" : m.S("PaymentType"), Site = site, Lines = lines,
            Answers = questions.Where(x => !Blank(x.S("Answer"))).Select(x => new QA { Question = x.S("Name"), QuestionUrdu = x.S("Urdu"), Answer = x.S("Answer") }).ToList()
        };
        db.Leads.Add(l);
        if (!Blank(m.S("Note"))) AddNote(c, l.Id, null, m.S("Note"), "General");
        var pictures = m.A("Pictures").Select(p => (path: p.S("ServerImageUrl") ?? p.S("LocalImagePath"), name: p.S("Description")))
            .Concat(m.A("RelatedWorkImages").Select(p => (path: p.S(), name: (string)null)));
        foreach (var (path, name) in pictures.Where(p => !Blank(p.path)).Take(5)) AddImage(c, l.Id, null, path, name);
        return l;
    }

    static Order NewOrder(Store db, Lead l, Guid crewId, IEnumerable<Line> lines, DateTime start, string slot, string payment, string guarantee)
    {
        var o = new Order
        {
            Id = Guid.NewGuid(), JobId = Guid.NewGuid(), LeadId = l.Id, CustomerId = l.CustomerId, EmployeeId = crewId,
            OrderNbr = (db.NextOrder++).ToString(), Created = Now, StartDate = start, TimeFrame = slot, PaymentType = payment,
            Guarantee = guarantee, Lines = lines.Select(x => x.Copy()).ToList()
        };
        db.Orders.Add(o);
        (l.Status, l.OrderId) = ("Hired", o.Id);
        return o;
    }

    /// <summary>A crew chosen by the customer: it must be active and offer the sub-program.</summary>
    static Crew Offering(Store db, Guid crewId, Guid subProgramId) =>
        db.Crews.FirstOrDefault(w => w.Id == crewId && w.IsActive && w.SubProgramIds.Contains(subProgramId)) ?? throw new Fail("This pro does not offer the service");

    /// <summary>A lead hired straight from a crew: the lead is marked hired for it and becomes an order.</summary>
    static object Hire(Ctx c, Lead l, Crew w)
    {
        l.ForEmployeeId = w.Id;
        var o = NewOrder(c.Db, l, w.Id, l.Lines, l.ProspectStartDate, l.Timeframe, l.PaymentType, "30 days");
        return new { Results = Saved(true, o.Id) };
    }

    static void AddNote(Ctx c, Guid? lead, Guid? order, string text, string type) => c.Db.Notes.Add(new Note
    {
        Id = Guid.NewGuid(), LeadId = lead, OrderId = order, NoteType = Blank(type) ? "General" : type, Message = text.Trim(), AuthorId = c.U.Id,
        AuthorName = c.U.FullName, AuthorImage = c.U.ProfilePicture, FromCustomer = true, Date = Now
    });

    static void AddImage(Ctx c, Guid? lead, Guid? order, string path, string name)
    {
        var file = (path ?? "").Split('/', '\\').Last().Split('?')[0];
        if (Blank(file)) throw new Fail("An image is required");
        if (c.Db.Images.Count(i => (lead != null && i.LeadId == lead) || (order != null && i.OrderId == order)) >= 5) throw new Fail("At most 5 images");
        c.Db.Images.Add(new Image
        {
            Id = Guid.NewGuid(), LeadId = lead, OrderId = order, ImageSource = file, Name = Blank(name) ? "Work image" : name,
            Owner = c.U.FullName, CreatedBy = c.U.UserName, Created = Now
        });
    }

    static bool Mine(Ctx c, Image i) =>
        c.Db.Leads.Any(l => l.Id == i.LeadId && l.CustomerId == c.U.CustomerId) || c.Db.Orders.Any(o => o.Id == i.OrderId && o.CustomerId == c.U.CustomerId);

    /// <summary>A lead that can still be edited: the customer's, active and not hired.</summary>
    static Lead Editable(Ctx c, Guid id)
    {
        var l = c.MyLead(id);
        return l.IsActive && l.OrderId == null && l.Status != "Cancel" ? l : throw new Fail("This job can no longer be edited");
    }

    static string LineNames(IEnumerable<Line> lines, string code) => string.Join(", ", lines.Where(x => x.Code == code).Select(x => x.Name));

    static void Replace(Lead l, string code, IEnumerable<Line> lines)
    {
        l.Lines.RemoveAll(x => x.Code == code);
        l.Lines.AddRange(lines);
    }

    static object Requirement(Guid leadId, Line x) => new { x.Name, x.Id, LeadId = leadId, x.ServiceId, x.Total, x.Quantity, x.Amount, x.Code, x.Unit };
    static object Labor(Store db, Line x) => new
    {
        Description = x.Name, x.Amount, Quantity = (decimal)x.Quantity, x.Total, ImagePath = db.Svc(x.ServiceId ?? Guid.Empty).S("ImagePath"), x.Unit,
        ServiceId = x.ServiceId ?? Guid.Empty
    };
    static object Material(Guid leadId, Line x) => new { Description = x.Name, x.Amount, LeadId = leadId, Quantity = (decimal)x.Quantity, x.Total };

    static object NoteModel(Note n) => new
    {
        NoteId = n.Id, Name = n.AuthorName, n.Date, DisplayDate = TimeAgo(n.Date), n.Message, n.NoteType, ProImage = n.AuthorImage,
        CreatedBy = n.AuthorId, ModifiedOn = n.Date, FromLead = n.FromCustomer
    };

    static object ImageModel(Image i) => new { i.Id, i.ImageSource, i.Name, i.Owner, i.CreatedBy, i.Created, i.IsVerified };

    static (Crew Crew, double Rating, int Count) Pro(Store db, Guid? id)
    {
        var w = db.CrewOf(id);
        var (avg, count) = w == null ? (0, 0) : db.Rating(w.Id);
        return (w, avg, count);
    }

    /// <summary>CustomerLeadDetailModel (endpoints.md §7.4). A pro is attached once one is invited, hired or has sent an estimate.</summary>
    static JsonObject LeadDetail(Ctx c, Lead l)
    {
        var db = c.Db;
        var t = Totals(l.Lines);
        var order = db.Orders.FirstOrDefault(o => o.Id == l.OrderId);
        var (w, avg, count) = Pro(db, l.ForEmployeeId ?? order?.EmployeeId);
        return Json.Node(new
        {
            l.Created, SubProgramName = db.SubName(l.SubProgramId), l.SubProgramId, EmployeeId = w?.Id, l.Description, ProspectStartDate = (DateTime?)l.ProspectStartDate,
            EstimatedAmount = t.Lab + t.Mat, l.PaymentType, LabourAmount = t.Lab, l.Site.AddressType, Address = Join(l.Site.Line1, l.Site.Line2),
            Name = c.U.FullName, City = Join(l.Site.City, l.Site.Country), CrewImage = w?.ProfileImage ?? "", LeadId = l.Id,
            EstimateId = order?.EstimateId ?? Guid.Empty, InstallDate = order?.StartDate ?? l.ProspectStartDate, MaterialAmount = t.Mat,
            l.Site.Longitude, l.Site.Latitude, l.Site.Accuracy, l.Site.AddressId, l.Timeframe, HasEstimate = db.Estimates.Any(e => e.LeadId == l.Id),
            ProfileImage = w?.ProfileImage ?? "", BusinessName = w?.BusinessName ?? "", Rating = (decimal)avg, ReviewCount = count,
            EmployeeAddress = w?.FullAddress ?? "", IsProAttached = w != null || db.Estimates.Any(e => e.LeadId == l.Id), l.Number, ShowQuantityStep = db.Sub(l.SubProgramId).B("ShowQuantityStep"),
            Requirements = l.Lines.Select(x => Requirement(l.Id, x)), SurveyAnswers = l.Answers
        });
    }

    /// <summary>CustomerLeadDetailViewModel built as LeadService.TransformCustomerLeadDetail does, with the raw model as Data.</summary>
    public static object DetailSearch(Ctx c, Guid leadId)
    {
        var l = c.MyLead(leadId);
        var d = LeadDetail(c, l);
        var t = Totals(l.Lines);
        bool pro = d.B("IsProAttached"), estimated = d.B("HasEstimate");
        var (w, avg, count) = Pro(c.Db, d.G("EmployeeId"));
        return new
        {
            EmployeeId = w?.Id, l.SubProgramId,
            JobSummary = new
            {
                JobTitle = d.S("SubProgramName"), l.PaymentType, Date = l.ProspectStartDate, Amount = $"Rs.{t.Lab + t.Mat}", Created = "Posted " + TimeAgo(l.Created),
                LeadId = l.Id, l.Timeframe, Guarantee = "", l.Number, IsProAttached = pro, InstallDate = d.T("InstallDate")
            },
            JobDetail = new { JobDetail = l.Description, LeadId = l.Id, IsProAttached = pro },
            JobAddress = new
            {
                l.Site.AddressType, Address = d.S("Address"), l.Site.Country, l.Site.City, CityPlusCountry = d.S("City"),
                LocationImage = $"https://maps.googleapis.com/maps/api/staticmap?center={l.Site.Latitude},{l.Site.Longitude}"
                    + $"&markers=color:Green%7Clabel:S%7C{l.Site.Latitude},{l.Site.Longitude}&zoom=17&size=400x400",
                LeadId = l.Id, l.Site.Longitude, l.Site.Latitude, l.Site.AddressId, HasEstimate = estimated, l.Site.Area, IsProAttached = pro
            },
            LabourDetail = new
            {
                LeadId = l.Id, Description = "", Amount = $"Rs.{t.Lab}", Data = l.Lines.Where(x => x.Code == "Labor").Select(x => Requirement(l.Id, x)),
                l.SubProgramId, IsProAttached = pro, ShowQuantityStep = d.B("ShowQuantityStep")
            },
            MaterialDetail = new
            {
                LeadId = l.Id, Description = l.Lines.FirstOrDefault(x => x.Code == "Material")?.Name ?? "", Amount = t.Mat,
                Data = l.Lines.Where(x => x.Code == "Material").Select(x => Requirement(l.Id, x)), IsProAttached = pro
            },
            ProProfile = new
            {
                BusinessName = w?.BusinessName ?? "", Rating = avg.ToString("N2"), Review = $"{avg:N2}({count} Reviews )", Address = w?.FullAddress ?? "",
                Company = w?.CompanyName ?? ""
            },
            OtherRequirments = l.Answers,
            Data = d
        };
    }

    /// <summary>HireDetailViewModel for a hired or done job (endpoints.md §8.5).</summary>
    static object HireDetail(Ctx c, Order o)
    {
        var db = c.Db;
        var l = db.LeadOf(o.LeadId);
        var t = Totals(o.Lines, o.FinalAmount);
        var (w, avg, count) = Pro(db, o.EmployeeId);
        var review = db.ReviewOf(o);
        return new
        {
            OrderId = o.Id, o.JobId, o.LeadId, PhoneNumber = w?.Phone, EmployeeId = w?.Id, ProfileImage = w?.ProfileImage, w?.BusinessName,
            Rating = (decimal)avg, ReviewCount = count, Address = w?.FullAddress, CreatedDate = o.Created, SubProgram = db.SubName(l.SubProgramId),
            o.PaymentType, JobDate = o.StartDate, Amount = (decimal)t.Cust, JobDetail = l.Description, l.SubProgramId, l.Description,
            InstallDate = o.StartDate, o.Guarantee, CustomerAmount = (decimal)t.Cust, CommissionAmount = (decimal)Commission(db, l, t.Cust),
            DiscountAmount = (decimal)t.Disc, SubTotal = (decimal)t.Sub, o.Created, OrderNo = o.OrderNbr, ProjectDescription = l.Description,
            JobAddress = Join(l.Site.Line1, l.Site.Line2, l.Site.Area), JobCity = Join(l.Site.City, l.Site.Country), JobStart = (DateTime?)o.StartDate,
            JobEnd = o.EndDate, JobAppt = $"{o.StartDate:dd/MM/yyyy}, {o.TimeFrame}", JobTime = o.TimeFrame,
            LaborDetail = o.Lines.Where(x => x.Code == "Labor").Select(x => Labor(db, x)),
            MaterialDetail = o.Lines.Where(x => x.Code == "Material").Select(x => Material(l.Id, x)),
            EmployeeRating = (decimal?)review?.EmployeeRating, review?.EmployeeReview, l.Site.Longitude, l.Site.Latitude, l.Site.Accuracy,
            SurveyAnswers = l.Answers
        };
    }

    static double Commission(Store db, Lead l, double amount) => Math.Round(amount * db.Prog(db.Sub(l.SubProgramId).G("ProgramId")).D("CommissionPercentage") / 100, 2);

    static void CancelOrder(Ctx c, Order o, string reason, string text)
    {
        if (o.Status == "Done") throw new Fail("Order already completed");
        if (o.Status == "Cancel") throw new Fail("Order already cancelled");
        if (Blank(reason)) throw new Fail("Please select a reason");
        (o.Status, o.IsActive, o.CancelReason, o.CancelDescription) = ("Cancel", false, reason, text);
        AddNote(c, null, o.Id, Blank(text) ? $"Cancelled: {reason}" : $"Cancelled: {reason}. {text}", "Cancel");
    }

    static void Projects()
    {
        On("SaveLead", "SaveResults", c => new { Results = Saved(true, NewLead(c, c.M, c.M.G("SubProgramId"), null).Id) });

        // The older LeadModel shape: sub-program by name or code, requirement lines, appointments and notes.
        On("UpdateLead", "SaveResults", c =>
        {
            var m = c.M;
            var sub = c.Db.SubPrograms.FirstOrDefault(s => Eq(s.S("SubProgramName"), m.S("SubProgram")) || Eq(s.S("AccountCode"), m.S("ProgramCode")))
                ?? throw new Fail("Unknown service");
            var l = NewLead(c, m, sub.G("Id"), null);
            foreach (var r in m.A("Requirements"))
            {
                double q = r.D("Quantity") > 0 ? r.D("Quantity") : 1, unit = r.D("UnitAmount") > 0 ? r.D("UnitAmount") : r.D("TotalAmount") / q;
                l.Lines.Add(new Line { Name = r.S("Description"), Code = r.S("Code") == "Material" ? "Material" : "Labor", Quantity = q, Amount = unit });
            }
            if (m.A("Appointments").FirstOrDefault() is JsonNode a) (l.ProspectStartDate, l.ProspectEndDate) = (a.T("Start"), a.T("End"));
            foreach (var n in m.A("Notes").Where(n => !Blank(n.S("Description")))) AddNote(c, l.Id, null, n.S("Description"), n.S("Type"));
            return new { Results = Saved(true, l.Id) };
        });

        On("GetCustomerLeads", "", c => new
        {
            Data = c.Db.Leads.Where(l => l.CustomerId == c.U.CustomerId).OrderByDescending(l => l.Created).Select(l =>
            {
                var t = Totals(l.Lines);
                var estimates = c.Db.Estimates.Where(e => e.LeadId == l.Id).Select(e => Totals(e.Lines).Cust).ToList();
                var sub = c.Db.Sub(l.SubProgramId);
                return new
                {
                    LeadNbr = l.Number.ToString(), l.Id, LeadId = l.Id, l.SubProgramId, ProgramId = sub.G("ProgramId"), SubProgramName = sub.S("SubProgramName"),
                    ProgramName = c.Db.Prog(sub.G("ProgramId")).S("Name"), l.Created, l.Status, ProspectStartDate = (DateTime?)l.ProspectStartDate,
                    l.ProspectEndDate, Name = c.U.FullName, ProfileImage = c.Db.CrewOf(l.ForEmployeeId)?.ProfileImage, c.U.Email, SalesStatus = l.Status,
                    ClientId = 1, l.Description, JobTime = l.Timeframe, TotalEstimatedAmount = t.Lab + t.Mat, CustomerAmount = t.Cust, Type = l.Status,
                    TotalEstimates = estimates.Count, l.ViewCount, MinEstimateAmount = (decimal)estimates.DefaultIfEmpty(0).Min(), l.IsActive,
                    l.ForEmployeeId, SideColor = Color(l.Status)
                };
            })
        });

        On("GetCustomerLeadDetail", "", c => new { Data = LeadDetail(c, c.MyLead(c.Q.G("LeadId"))) });

        On("GetCustomerLeadNotes", "", c =>
        {
            var l = c.MyLead(c.Q.G("LeadId"));
            return new { Data = c.Db.Notes.Where(n => n.LeadId == l.Id).OrderBy(n => n.Date).Select(NoteModel) };
        });

        On("SaveLeadNote", "Results", c =>
        {
            var l = c.MyLead(c.M.G("LeadId"));
            var text = c.M.S("Description") ?? c.M.S("Note");
            if (Blank(text)) throw new Fail("Please write a note");
            AddNote(c, l.Id, l.OrderId, text, c.M.S("NoteType"));
            return new { Results = true };
        });

        On("CancelCustomerLead", "Success", c =>
        {
            var m = c.M;
            var l = c.MyLead(m.G("LeadId"));
            if (!l.IsActive || l.Status == "Cancel") throw new Fail("Lead already cancelled");
            if (l.OrderId != null) throw new Fail("Lead already converted to an order");
            if (Blank(m.S("CancelReason"))) throw new Fail("Please select a reason");
            (l.Status, l.IsActive, l.CancelReason, l.CancelDescription) = ("Cancel", false, m.S("CancelReason"), m.S("CancelDescription"));
            c.Db.Estimates.Where(e => e.LeadId == l.Id).ToList().ForEach(e => e.IsClosed = true);
            AddNote(c, l.Id, null, $"Cancelled: {l.CancelReason}", "Cancel");
            return new { Success = true };
        });

        On("GetCustomerLeadImages", "", c =>
        {
            var l = c.MyLead(c.Q.G("LeadId"));
            return new { Data = c.Db.Images.Where(i => i.LeadId == l.Id).OrderBy(i => i.Created).Select(ImageModel) };
        });

        On("SaveCustomerLeadImage", "Result", c =>
        {
            AddImage(c, c.MyLead(c.M.G("LeadId")).Id, null, c.M.S("ImagePath"), c.M.S("Name"));
            return new { Result = true };
        });

        Func<Ctx, object> remove = c =>
        {
            var i = c.Db.Images.FirstOrDefault(x => x.Id == c.Q.G("ImageId") && Mine(c, x)) ?? throw new Fail("Image not found");
            return new { Result = c.Db.Images.Remove(i) };
        };
        On("RemoveImage", "Result", remove);
        On("RemoveOrderImage", "Result", remove);

        On("EditLeadImage", "Result", c =>
        {
            var i = c.Db.Images.FirstOrDefault(x => x.Id == c.M.G("Id") && Mine(c, x)) ?? throw new Fail("Image not found");
            i.Name = Blank(c.M.S("Name")) ? i.Name : c.M.S("Name").Trim();
            return new { Result = true };
        });

        On("GetCustomerLeadEstimates", "", c =>
        {
            var l = c.MyLead(c.Q.G("LeadId"));
            return new
            {
                Data = c.Db.Estimates.Where(e => e.LeadId == l.Id).Select(e => (e, t: Totals(e.Lines), p: Pro(c.Db, e.EmployeeId))).OrderBy(x => x.t.Cust)
                    .Select(x => new
                    {
                        x.e.Created, l.SubProgramId, Description = x.e.JobDetail, Name = x.p.Crew.BusinessName, CrewImage = x.p.Crew.ProfileImage,
                        EstimateId = x.e.Id, x.e.InstallDate, CustomerAmount = (decimal)x.t.Cust, EmployeeId = x.p.Crew.Id, x.e.IsHired,
                        Rating = (decimal)x.p.Rating, ReviewCount = x.p.Count
                    })
            };
        });

        On("GetProLeadEstimateDetail", "", c =>
        {
            var e = c.Db.Estimates.FirstOrDefault(x => x.Id == c.Q.G("LeadEstimateId")) ?? throw new Fail("Estimate not found");
            var l = c.MyLead(e.LeadId);
            var t = Totals(e.Lines);
            var (w, avg, count) = Pro(c.Db, e.EmployeeId);
            return new
            {
                Data = new
                {
                    e.Id, e.LeadId, PhoneNumber = w.Phone, EmployeeId = w.Id, w.ProfileImage, w.BusinessName, w.CompanyName, Rating = (decimal)avg,
                    ReviewCount = count, Address = w.FullAddress, CreatedDate = e.Created, SubProgram = c.Db.SubName(l.SubProgramId), e.PaymentType,
                    JobDate = e.InstallDate, Amount = (decimal)t.Cust, e.JobDetail, LaborDetail = e.Lines.Where(x => x.Code == "Labor").Select(x => Labor(c.Db, x)),
                    MaterialDetail = e.Lines.Where(x => x.Code == "Material").Select(x => Material(l.Id, x)), l.SubProgramId, Description = e.JobDetail,
                    e.InstallDate, e.Guarantee, CustomerAmount = (decimal)t.Cust, CommissionAmount = (decimal)Commission(c.Db, l, t.Cust),
                    DiscountAmount = (decimal)t.Disc, SubTotal = (decimal)t.Sub
                }
            };
        });

        // Hire from an estimate: the lead becomes an order at the estimate's lines and date.
        On("CreateOrderFromLead", "Success", c =>
        {
            var l = c.MyLead(c.Q.G("LeadId"));
            if (l.Status == "Cancel") throw new Fail("Lead cancelled");
            if (l.OrderId != null) throw new Fail("Lead already converted");
            var e = c.Db.Estimates.FirstOrDefault(x => x.LeadId == l.Id && x.EmployeeId == c.Q.G("EmployeeId") && !x.IsClosed) ?? throw new Fail("Estimate not found");
            var o = NewOrder(c.Db, l, e.EmployeeId, e.Lines, e.InstallDate, l.Timeframe, e.PaymentType, e.Guarantee);
            o.EstimateId = e.Id;
            c.Db.Estimates.Where(x => x.LeadId == l.Id).ToList().ForEach(x => (x.IsHired, x.IsClosed) = (x == e, x != e));
            AddNote(c, l.Id, o.Id, "Hired " + c.Db.CrewOf(e.EmployeeId).BusinessName, "General");
            return new { Success = true };
        });

        On("EditCustomerJobDetail", "Result", c =>
        {
            var l = Editable(c, c.M.G("LeadId"));
            if (Blank(c.M.S("JobDetail"))) throw new Fail("Please describe the job");
            l.Description = c.M.S("JobDetail").Trim();
            return new { Result = true };
        });

        On("EditCustomerLeadLabor", "Result", c =>
        {
            var m = c.M;
            var l = Editable(c, m.G("LeadId"));
            var lines = m.A("Data").Select(x => (s: c.Db.Svc(x.G("ServiceId")), q: x.D("Quantity"))).Where(x => x.s != null).Select(x => Priced(x.s, x.q, null)).ToList();
            if (lines.Count == 0 && !Blank(m.S("Description")))
            {
                var amount = double.TryParse((m.S("Amount") ?? "").Replace("Rs.", "").Replace(",", ""), out var a) ? a : 0;
                lines.Add(new Line { Name = m.S("Description"), Amount = Math.Max(0, amount) });
            }
            if (lines.Count == 0) throw new Fail("Please add the work to be done");
            Replace(l, "Labor", lines);
            return new { Result = true };
        });

        On("EditCustomerLeadMaterial", "Result", c =>
        {
            var m = c.M;
            var l = Editable(c, m.G("LeadId"));
            Replace(l, "Material", Blank(m.S("Description")) ? [] : [new Line { Name = m.S("Description").Trim(), Code = "Material", Amount = Math.Max(0, m.D("Amount")) }]);
            return new { Result = true };
        });

        On("EditCustomerLeadJobSummary", "Result", c =>
        {
            var m = c.M;
            var l = Editable(c, m.G("LeadId"));
            var payment = m.S("PaymentType");
            if (!Blank(payment) && !PaymentTypes.Contains(payment)) throw new Fail("Unknown payment type");
            var date = m.T("Date");
            if (date.Year > 2000 && date.Date < DateTime.Today) throw new Fail("The date cannot be in the past");
            l.PaymentType = Blank(payment) ? l.PaymentType : payment;
            l.ProspectStartDate = date.Year > 2000 ? date : l.ProspectStartDate;
            l.Timeframe = Blank(m.S("Timeframe")) ? l.Timeframe : m.S("Timeframe");
            return new { Result = true };
        });

        On("EditLeadJobAddress", "Result", c =>
        {
            var m = c.M;
            var l = Editable(c, m.G("LeadId"));
            if (c.MyAddresses.FirstOrDefault(a => a.Id == m.G("AddressId")) is Address saved) l.Site = c.Db.SiteOf(saved);
            else
            {
                var city = c.Db.CityNamed(m.S("City")) ?? throw new Fail("Unknown city");
                if (Blank(m.S("Address"))) throw new Fail("Please enter the address");
                l.Site = new Site
                {
                    AddressType = m.S("AddressType") ?? "Home", Line1 = m.S("Address"), City = city.S("Name"), Area = m.S("Area"),
                    Country = m.S("Country") ?? "Pakistan", Latitude = m.Dn("Latitude"), Longitude = m.Dn("Longitude"),
                    State = c.Db.States.FirstOrDefault(s => s.G("Id") == city.G("StateId")).S("Name"), ZoneId = c.Db.ZoneOf(city.S("Name"), m.S("Area"))
                };
            }
            return new { Result = true };
        });

        On("EditLeadJobServices", "Result", c =>
        {
            var l = Editable(c, c.Q.G("LeadId"));
            var lines = ServiceLines(c.Db, c.Q.A("Model"), null);
            if (lines.Count == 0) throw new Fail("Please select at least one service");
            Replace(l, "Labor", lines);
            return new { Result = true };
        });

        // Quick hire: with no crew it posts a lead for estimates; with one it hires that crew at its rates.
        On("SaveOrder", "SaveResults", c =>
        {
            var m = c.M;
            var crewId = m.G("CrewId");
            if (crewId == Guid.Empty) return new { Results = Saved(true, NewLead(c, m, m.G("SubProgramId"), null).Id) };
            var w = Offering(c.Db, crewId, m.G("SubProgramId"));
            DateTime day = m.T("ProjectStartDate").Year < 2000 ? DateTime.Today : m.T("ProjectStartDate").Date;
            if (c.Db.Orders.Any(o => o.EmployeeId == w.Id && o.Status == "In Progress" && o.StartDate.Date == day && Eq(o.TimeFrame, m.S("Timeframe"))))
                throw new Fail("This pro is already booked at that time");
            return Hire(c, NewLead(c, m, m.G("SubProgramId"), w), w);
        });

        // Hire a crew from its profile at the amounts the customer entered.
        On("CreateOrderFromMobile", "SaveResults", c =>
        {
            var m = c.M;
            var w = Offering(c.Db, m.G("CrewId"), m.G("SubProgramId"));
            if (m.D("LaborAmount") < 0 || m.D("MaterialAmount") < 0) throw new Fail("Amounts cannot be negative");
            if (m.D("LaborAmount") + m.D("MaterialAmount") <= 0 && Blank(m.S("LaborDescription")) && Blank(m.S("MaterialDescription")))
                throw new Fail("Please describe the work");
            return Hire(c, NewLead(c, m, m.G("SubProgramId"), w), w);
        });

        // The Projects tab: one row per lead not yet hired and one per order, newest first.
        On("GetCustomerOrdersV2", "", c =>
        {
            var db = c.Db;
            var leads = db.Leads.Where(l => l.CustomerId == c.U.CustomerId && l.OrderId == null).Select(l =>
            {
                var t = Totals(l.Lines);
                var estimates = db.Estimates.Where(e => e.LeadId == l.Id).Select(e => Totals(e.Lines).Cust).ToList();
                var min = estimates.DefaultIfEmpty(0).Min();
                var invited = db.CrewOf(l.ForEmployeeId)?.ProfileImage;
                return Json.Node(new
                {
                    LeadId = l.Id, LeadNbr = l.Number.ToString(), SubProgramName = db.SubName(l.SubProgramId), l.Created, l.Description,
                    MaterialAmount = (float)t.Mat, EstimatedAmount = (float)(t.Lab + t.Mat), Type = l.Status, l.IsActive,
                    ProspectStartDate = (DateTime?)l.ProspectStartDate, l.ProspectEndDate, ProfileImage = invited, CrewImage = invited, JobTime = l.Timeframe,
                    TotalEstimates = estimates.Count, MinEstimateAmount = (decimal)min, SideColor = Color(l.Status), ShowEstimateAmount = estimates.Count > 0,
                    ShowNoOfEstimates = estimates.Count > 0, EstimatedDisplay = estimates.Count > 0 ? $"Rs.{min:N0} onwards" : "Awaiting estimates",
                    Image = db.Sub(l.SubProgramId).S("TileFilePath")
                });
            });
            var orders = db.Orders.Where(o => o.CustomerId == c.U.CustomerId).Select(o =>
            {
                var l = db.LeadOf(o.LeadId);
                var t = Totals(o.Lines, o.FinalAmount);
                var image = db.CrewOf(o.EmployeeId)?.ProfileImage;
                return Json.Node(new
                {
                    OrderId = o.Id, o.OrderNbr, o.LeadId, LeadNbr = l.Number.ToString(), CrewImage = image, ProfileImage = image,
                    SubProgramName = db.SubName(l.SubProgramId), o.Created, StartDate = (DateTime?)o.StartDate, o.EndDate, l.Description,
                    MaterialAmount = (float)t.Mat, EstimatedAmount = (float)t.Cust, Type = o.Status, o.IsActive, ProspectStartDate = (DateTime?)o.StartDate,
                    JobTime = o.TimeFrame, TotalEstimates = 0, MinEstimateAmount = 0m, SideColor = Color(o.Status), ShowEstimateAmount = true,
                    ShowNoOfEstimates = false, EstimatedDisplay = $"Rs.{t.Cust:N0}", Image = db.Sub(l.SubProgramId).S("TileFilePath")
                });
            });
            var rows = leads.Concat(orders).OrderByDescending(r => r.T("Created")).ToList();
            for (var i = 0; i < rows.Count; i++) rows[i]["SortingOrder"] = i;
            return new { Data = rows };
        });

        On("GetCustomerOrder", "", c =>
        {
            var o = c.MyOrder(c.Q.G("OrderId"));
            var l = c.Db.LeadOf(o.LeadId);
            var t = Totals(o.Lines, o.FinalAmount);
            var (w, avg, _) = Pro(c.Db, o.EmployeeId);
            var sub = c.Db.Sub(l.SubProgramId);
            return new
            {
                Data = new
                {
                    o.OrderNbr, o.Id, SubProgramName = sub.S("SubProgramName"), ProgramName = c.Db.Prog(sub.G("ProgramId")).S("Name"), o.Created, o.Status,
                    StartDate = (DateTime?)o.StartDate, o.EndDate, w?.Name, w?.Email, ClientId = 1, l.Description, o.JobId, Crew = w?.BusinessName,
                    LaborAmount = (float)t.Lab, LaborDesc = LineNames(o.Lines, "Labor"),
                    MaterialAmount = (float)t.Mat, MaterialDesc = LineNames(o.Lines, "Material"),
                    CrewExperience = w?.Experience, CrewPhone = w?.Phone, CrewRating = (decimal?)avg, l.Site.AddressId, CrewImage = w?.ProfileImage,
                    EstimatedAmount = (float)t.Cust, Type = o.Status, o.IsActive, o.TimeFrame
                }
            };
        });

        On("GetCustomerOrderWithEstimate", "", c => new { Data = HireDetail(c, c.MyOrder(c.Q.G("OrderId"))) });

        // Both ProjectModel shapes the app declares, as one union per order.
        On("GetCustomerMobileProjects", "", c => new
        {
            Data = new
            {
                Projects = c.Db.Orders.Where(o => o.CustomerId == c.U.CustomerId).Select(o =>
                {
                    var (l, t, p) = (c.Db.LeadOf(o.LeadId), Totals(o.Lines, o.FinalAmount), Pro(c.Db, o.EmployeeId));
                    var e = c.Db.Estimates.FirstOrDefault(x => x.Id == o.EstimateId);
                    var et = Totals(e?.Lines ?? l.Lines);
                    var (s, sub) = (l.Site, c.Db.Sub(l.SubProgramId));
                    string labour = LineNames(o.Lines, "Labor"), material = LineNames(o.Lines, "Material");
                    return new
                    {
                        o.Id, Name = sub.S("SubProgramName"), l.Description, ProjectOwnerId = (Guid?)o.CustomerId, StartDate = (DateTime?)o.StartDate, o.EndDate,
                        ProjectStatusId = (Guid?)new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(o.Status))),
                        ProgramId = (Guid?)sub.G("ProgramId"), SubProgramId = (Guid?)l.SubProgramId, AddressLine1 = s.Line1, AddressLine2 = s.Line2, s.City,
                        s.State, s.Country, s.Zip, BillingAddressLine1 = s.Line1, BillingAddressLine2 = s.Line2, BillingCity = s.City, BillingState = s.State,
                        BillingCountry = s.Country, BillingZip = s.Zip, ProgramName = c.Db.Prog(sub.G("ProgramId")).S("Name"), SubProgramName = sub.S("SubProgramName"),
                        p.Crew?.BusinessName, Rating = p.Rating.ToString("0.0#"), Reviews = p.Count.ToString(), BusinessDesc = p.Crew?.BusinessDescription,
                        CrewImage = p.Crew?.ProfileImage, EstPaymentType = e?.PaymentType ?? l.PaymentType,
                        EstDate = (e?.InstallDate ?? l.ProspectStartDate).ToString("dd/MM/yyyy"),
                        EstAmount = $"{et.Cust:N0}", QtdPaymentType = o.PaymentType, QtdDate = o.StartDate.ToString("dd/MM/yyyy"), QtdAmount = $"{t.Cust:N0}",
                        JobDesc = l.Description, s.AddressType, Address = Join(s.Line1, s.Line2, s.Area), QtdLabourDesc = labour, EstLabourDesc = labour,
                        EstLabourAmount = $"{et.Lab:N0}", QtdLabourAmount = $"{t.Lab:N0}", EstMaterialDesc = material, QtdMaterialDesc = material,
                        EstMaterialAmount = $"{et.Mat:N0}", QtdMaterialAmount = $"{t.Mat:N0}"
                    };
                })
            }
        });

        On("GetCustomerOrderImages", "", c =>
        {
            var o = c.MyOrder(c.Q.G("OrderId"));
            return new { Data = c.Db.Images.Where(i => i.OrderId == o.Id || i.LeadId == o.LeadId).OrderBy(i => i.Created).Select(ImageModel) };
        });

        On("SaveCustomerOrderImage", "Result", c =>
        {
            AddImage(c, null, c.MyOrder(c.M.G("OrderId")).Id, c.M.S("ImagePath"), c.M.S("Name"));
            return new { Result = true };
        });

        On("GetCustomerOrderNotes", "", c =>
        {
            var o = c.MyOrder(c.Q.G("OrderId"));
            return new { Data = c.Db.Notes.Where(n => n.OrderId == o.Id || n.LeadId == o.LeadId).OrderBy(n => n.Date).Select(NoteModel) };
        });

        On("SaveOrderNote", "Results", c =>
        {
            var o = c.MyOrder(c.M.G("OrderId"));
            var text = c.M.S("Description") ?? c.M.S("Note");
            if (Blank(text)) throw new Fail("Please write a note");
            AddNote(c, null, o.Id, text, c.M.S("NoteType"));
            return new { Results = true };
        });

        On("CancelOrderFromApp", "SaveResults", c =>
        {
            var o = c.MyOrder(c.M.G("OrderId"));
            CancelOrder(c, o, c.M.S("CancelReason"), c.M.S("Description"));
            return new { Results = Saved(true, o.Id) };
        });

        On("JobBusted", "IsSuccess", c =>
        {
            var m = c.M;
            CancelOrder(c, c.MyOrder(m.G("OrderId") != Guid.Empty ? m.G("OrderId") : m.G("JobId")), m.S("CancelReason"), m.S("CancelNote"));
            return new { IsSuccess = true };
        });

        On("AddJobNote", "IsSuccess", c =>
        {
            var o = c.MyOrder(c.M.G("JobId"));
            if (Blank(c.M.S("Note"))) throw new Fail("Please write a note");
            AddNote(c, null, o.Id, c.M.S("Note"), "General");
            return new { IsSuccess = true };
        });

        On("CustomerCompleteJobMobile", "IsSuccess", c =>
        {
            var m = c.M;
            var o = c.MyOrder(m.G("JobId"));
            if (o.Status != "In Progress") throw new Fail("Only a job in progress can be completed");
            double labour = m.D("LaborCost"), material = m.D("MaterialCost");
            if (labour < 0 || material < 0) throw new Fail("Costs cannot be negative");
            if (m.D("EmployeeRating") > 0) Rate(c, o, m.D("EmployeeRating"), m.S("EmployeeReview"));
            (o.Status, o.EndDate, o.LaborCost, o.MaterialCost) = ("Done", Now, labour, material);
            (o.LaborDetails, o.MaterialDetails, o.Comments) = (m.S("LaborDetails"), m.S("MaterialDetails"), m.S("Comments"));
            if (labour + material > 0) o.FinalAmount = labour + material;
            if (!Blank(o.Comments)) AddNote(c, null, o.Id, o.Comments, "General");
            return new { IsSuccess = true };
        });

        // The Messages tab: each lead or order with notes, its latest note first. OrderId holds the lead's id for leads.
        On("GetMessagesByOrder", "", c =>
        {
            var db = c.Db;
            var rows = new List<(Note Last, Guid Id, string No, string Type, Crew Crew, Guid Sub)>();
            foreach (var l in db.Leads.Where(l => l.CustomerId == c.U.CustomerId && l.OrderId == null))
                if (db.Notes.Where(n => n.LeadId == l.Id).MaxBy(n => n.Date) is Note n)
                    rows.Add((n, l.Id, l.Number.ToString(), "Lead", db.CrewOf(l.ForEmployeeId), l.SubProgramId));
            foreach (var o in db.Orders.Where(o => o.CustomerId == c.U.CustomerId))
                if (db.Notes.Where(n => n.OrderId == o.Id || n.LeadId == o.LeadId).MaxBy(n => n.Date) is Note n)
                    rows.Add((n, o.Id, o.OrderNbr, "Order", db.CrewOf(o.EmployeeId), db.LeadOf(o.LeadId).SubProgramId));
            return new
            {
                Data = rows.OrderByDescending(r => r.Last.Date).Select(r => new
                {
                    OrderId = r.Id, Picture = r.Crew?.ProfileImage, Name = r.Crew?.BusinessName ?? db.SubName(r.Sub), r.Last.Message, r.Last.Date,
                    DisplayDate = TimeAgo(r.Last.Date), OrderNo = r.No, r.Type
                })
            };
        });

        // The job-site location of a lead or an order (an order's site is its lead's).
        On("MarkLocation", "Results", c =>
        {
            var m = c.M;
            Guid lead = m.G("LeadId"), order = m.G("OrderId");
            if ((lead == Guid.Empty) == (order == Guid.Empty)) throw new Fail("Send either a lead or an order");
            double? lat = m.Dn("Latitude"), lon = m.Dn("Longitude");
            if (lat == null || lon == null || Math.Abs(lat.Value) > 90 || Math.Abs(lon.Value) > 180) throw new Fail("Invalid location");
            var site = (lead != Guid.Empty ? c.MyLead(lead) : c.Db.LeadOf(c.MyOrder(order).LeadId)).Site;
            (site.Latitude, site.Longitude, site.Accuracy) = (lat, lon, m.Dn("Accuracy"));
            return new { Results = true };
        });
    }
}
