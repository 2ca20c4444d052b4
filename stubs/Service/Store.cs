// Stands in for the EnableMobileService database and its API methods: the store (data.json) and one handler per call.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

public class Client { public int ClientId; public string ClientName, ClientCode; }
public class Staff { public int ClientStaffID; public string UserName, Password, FirstName, LastName, DisplayName; public bool IsDictator; public Dictionary<string, string> Settings; public List<int> Locations; }
public class Loc { public int LocationID; public string Location; }
public class Doc { public int DocumentTypeID; public string DocumentType; }
public record Patient { public int PatientID; public string EMRID, FirstName, LastName, Gender; public DateTime? DOB; public string Mobile, WorkPhone, Email, Address1, Address2, Suburb, Country, State, PostalCode; public bool? IsAddToDB; }
public record Referrer { public int? ReffererID; public string FirstName, MiddleName, LastName, Greeting, speciality, CompanyName, Address1, Address2, Suburb, State, PostCode, Email, Phone, Fax; public bool? IsAddToDB, IsPrimaryAddressee; }
public class Appt { public int AppointmentID, ClientStaffID, Day; public int? PatientID, ReffererID; public string Time; public DateTime Date; }
public class Link { public int Id; public bool Primary; }
public class Job
{
    public int TID, AudioID, ClientStaffID, CreatedBy, DocumentTypeID, LocationID, StatusID, Day;
    public int? AppointmentID, PatientID, CheckedOutTo, CompletedBy;
    public string Time, Path, Length, Html = "", Letter = "", Comment = "", Enclosure = "", Notes, UploadStatus;
    public bool STAT, OnHold;
    public DateTime CreatedOn;
    public List<Link> Refs = new();
    public List<int> Cosigners = new();
}
public class Dictation { public int AppointmentID, ClientStaffID, CreatedBy; public int? DocumentTypeID, LocationID, Patientid, Reffererid; public string Path, CreatedOn, Length, UploadStatus, AppointmentDate, AppoTime; public bool StatDoc, OnHold; }
public class TransUpdate { public int TranscriptionId, Audioid; public int? PatientId; public string Encl, AppointmentDate, AppoTime; public List<Staff> cosigne; public List<Referrer> reffrs; public List<Patient> ptDtls; }

public class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    { PropertyNamingPolicy = null, IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public Client Client;
    public List<Staff> Staff;
    public List<string> Statuses;
    public List<Loc> Locations;
    public List<Doc> DocumentTypes;
    public List<Patient> Patients;
    public List<Referrer> Referrers;
    public List<Appt> Appointments;
    public List<Job> Transcriptions;
    public string Root;
    readonly Dictionary<string, int> tokens = new();

    public static Store Load(string file)
    {
        var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), Json);
        s.Root = System.IO.Path.GetDirectoryName(file);
        var today = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
        foreach (var a in s.Appointments) { a.Date = today.AddDays(a.Day); a.Time = Hms(a.Time); }
        foreach (var j in s.Transcriptions)
        {
            j.CreatedOn = today.AddDays(j.Day) + TimeSpan.Parse(j.Time);
            var f = System.IO.Path.Combine(s.Root, "Audio", j.Path);
            if (File.Exists(f)) continue;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(f));
            int n = 8000 * j.Length.Split(':').Aggregate(0, (t, x) => t * 60 + int.Parse(x));
            using var w = new BinaryWriter(File.Create(f));   // silent 8 kHz 8-bit mono WAV of the stored length
            w.Write("RIFF"u8); w.Write(36 + n); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8); w.Write("data"u8); w.Write(n); w.Write(Enumerable.Repeat((byte)128, n).ToArray());
        }
        return s;
    }

    static IResult J(object o) => Results.Json(o, Json);
    static string Hms(string t) => TimeSpan.Parse(t).ToString(@"hh\:mm\:ss");
    static string Unquote(string s) => s != null && s.Length > 1 && s[0] == '\'' && s[^1] == '\'' ? s[1..^1].Replace("\\'", "'") : s;
    static T Body<T>(string b) => JsonSerializer.Deserialize<T>(Unquote(b.Trim()), Json);

    // The forms the app sends: d~M~yyyy~H~m~s, dd/MM/yyyy H:m, MMMM dd, yyyy H:m, MM/dd/yyyy, device DateTime.ToString().
    static DateTime? Date(string s, bool dayFirst)
    {
        s = Unquote(s?.Trim());
        if (string.IsNullOrEmpty(s)) return null;
        if (s.Contains('~')) { var p = s.Split('~').Select(int.Parse).ToArray(); return new DateTime(p[2], p[1], p[0], p[3], p[4], p[5]); }
        string[] f = dayFirst ? ["d/M/yyyy H:m", "d/M/yyyy H:m:s", "d/M/yyyy h:m:s tt", "d/M/yyyy", "MMMM d, yyyy H:m", "MMMM d, yyyy H:m:s", "MMMM d, yyyy"] : ["M/d/yyyy"];
        var ci = CultureInfo.InvariantCulture;   // then ToString() of the device, which runs beside this service in the same culture
        return DateTime.TryParseExact(s, f, ci, DateTimeStyles.AllowWhiteSpaces, out var d) || DateTime.TryParse(s, CultureInfo.CurrentCulture, out d)
            || DateTime.TryParse(s, ci, out d) ? d : null;
    }

    Staff St(int? id) => Staff.Find(x => x.ClientStaffID == id);
    Patient Pt(int? id) => Patients.Find(x => x.PatientID == id);
    Referrer Rf(int? id) => Referrers.Find(x => x.ReffererID == id);
    Appt Ap(int? id) => Appointments.Find(x => x.AppointmentID == id);
    Job Jb(int? tid) => Transcriptions.Find(x => x.TID == tid);
    Job JobOf(Appt a) => Transcriptions.FindLast(x => x.AppointmentID == a.AppointmentID);
    string Status(int id) => id >= 1 && id <= Statuses.Count ? Statuses[id - 1] : null;
    static string Name(Patient p) => p == null ? null : p.FirstName + " " + p.LastName;
    string DocName(Job j) => DocumentTypes.Find(d => d.DocumentTypeID == j.DocumentTypeID)?.DocumentType;
    string LocName(Job j) => Locations.Find(l => l.LocationID == j.LocationID)?.Location;
    DateTime ADate(Job j) => Ap(j.AppointmentID)?.Date ?? j.CreatedOn.Date;
    static bool Has(string v, string part) => string.IsNullOrEmpty(part) || (v ?? "").Contains(part.Trim(), StringComparison.OrdinalIgnoreCase);

    public IResult Token(string user, string pwd)
    {
        var s = Staff.Find(x => x.Password != null && x.Password == pwd && string.Equals(x.UserName, user, StringComparison.OrdinalIgnoreCase));
        if (s == null) return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
        var t = Guid.NewGuid().ToString("N");
        // Tokens are kept only in this in-memory map and are never removed, so a token stays valid
        // past the expires_in it reports and every token is lost when the service restarts. A
        // bearer-token server that honours expires_in rejects a token once that many seconds have
        // passed.
        tokens[t] = s.ClientStaffID;
        return Results.Json(new { access_token = t, token_type = "bearer", expires_in = 86399, userName = s.UserName });
    }

    object Appointment(Appt a)
    {
        var p = Pt(a.PatientID); var j = JobOf(a);
        return new
        {
            a.AppointmentID, ClientStaffID = (int?)a.ClientStaffID, CreatedBy = St(a.ClientStaffID)?.UserName, PatientName = Name(p), FirstName = p?.FirstName,
            LastName = p?.LastName, a.PatientID, EMRID = p?.EMRID, Gender = p?.Gender, DOB = p?.DOB, AppointmentTime = a.Time, AppointmentDate = a.Date,
            AudioID = j?.AudioID, Path = j?.Path, Length = j?.Length, DocumentTypeID = j?.DocumentTypeID, LocationID = j?.LocationID, STAT = j?.STAT,
            OnHold = j?.OnHold, Uploaded = j != null, ReffererID = a.ReffererID?.ToString(), TranscriptionId = j?.TID, Transcriptionstatusid = j?.StatusID,
            CheckedOutTo = j?.CheckedOutTo?.ToString(), AppoTime = a.Time[..5]
        };
    }

    IEnumerable<object> Associates(IEnumerable<Link> refs) => refs.Select(l => (l, r: Rf(l.Id))).Select(x => new
    { x.r.ReffererID, ReffererFirstName = x.r.FirstName, ReffererMiddleName = x.r.MiddleName, ReffererLastName = x.r.LastName, IsPrimaryAddressee = (bool?)x.l.Primary });

    object Row(Job j)
    {
        var p = Pt(j.PatientID);
        return new
        {
            Audio = j.Path, AudioId = j.AudioID, j.Notes, TID = (int?)j.TID, Status = Status(j.StatusID), Client.ClientName, Patient = Name(p), Gender = p?.Gender,
            DOB = p?.DOB, Createdon = j.CreatedOn, DocumentTypeID = (int?)j.DocumentTypeID, DocType = DocName(j),
            LocationId = (int?)j.LocationID, Location = LocName(j), j.CreatedBy, uploadedBy = j.CreatedBy,
            ApointmentDate = ADate(j), PatientId = j.PatientID, St(j.ClientStaffID)?.UserName, TransStatusid = (int?)j.StatusID
        };
    }

    int Save(Patient p)
    {
        var old = p.PatientID > 0 ? Pt(p.PatientID) : null;
        if (old == null) Patients.Add(p = p with { PatientID = Patients.Max(x => x.PatientID) + 1 });
        else Patients[Patients.IndexOf(old)] = p with { EMRID = p.EMRID ?? old.EMRID };
        return p.PatientID;
    }

    int Save(Referrer r)
    {
        var old = r.ReffererID > 0 ? Rf(r.ReffererID) : null;
        if (old == null) Referrers.Add(r = r with { ReffererID = Referrers.Max(x => x.ReffererID) + 1, IsPrimaryAddressee = null });
        else Referrers[Referrers.IndexOf(old)] = r with { MiddleName = r.MiddleName ?? old.MiddleName, IsPrimaryAddressee = null };
        return r.ReffererID.Value;
    }

    // The appointment's date (and time, when given) as the app sends them: "dd/MM/yyyy H:m" and "H:m".
    void Reschedule(Appt a, string date, string time)
    {
        var d = Date(date, true);
        if (d == null) return;
        a.Date = d.Value.Date;
        a.Time = !string.IsNullOrEmpty(time) && TimeSpan.TryParse(time, out var t) ? Hms(t.ToString()) : d.Value.ToString("HH:mm:ss");
    }

    bool Authorized(HttpContext c)
    {
        var h = c.Request.Headers.Authorization.ToString();
        return h.StartsWith("Bearer ") && tokens.ContainsKey(h[7..].Trim());
    }

    public IResult Call(string method, HttpContext c, string body)
    {
        var q = c.Request.Query;
        string S(string k) => Unquote(q[k].ToString());
        int? I(string k) => int.TryParse(S(k), out var v) && v > 0 ? v : null;
        switch (method.ToLowerInvariant())
        {
            case "getchecklogin":
            {
                var u = Body<Dictionary<string, string>>(body);
                var s = Staff.Find(x => x.Password != null && x.Password == u.GetValueOrDefault("Password")
                    && string.Equals(x.UserName, u.GetValueOrDefault("UserName"), StringComparison.OrdinalIgnoreCase));
                bool ok = s != null && string.Equals(Client.ClientCode, u.GetValueOrDefault("EspidiCode")?.Trim(), StringComparison.OrdinalIgnoreCase);
                return J(ok ? s.ClientStaffID + "," + s.DisplayName : "0,Invalid login");
            }
            case "changepasswordapp":
            {
                var u = Body<JsonElement>(body);
                var s = St(u.GetProperty("ClientStassid").GetInt32());
                if (s == null || s.Password == null) return J("0,User not found");
                s.Password = u.GetProperty("Password").GetString();
                return J("1,Password changed");
            }
            case "getdictationretaintime": return J(St(I("ClientStaffID"))?.Settings);
            case "getclientstafflist":
                return J(Staff.Where(x => x.IsDictator).Select(x => new { x.UserName, UserFullName = x.DisplayName, ClientStaffId = x.ClientStaffID }));
            case "getlocations": return J(Locations.Where(l => St(I("ClientStaffID"))?.Locations?.Contains(l.LocationID) != false));
            case "getdocumenttypes": return J(DocumentTypes);
            case "gettranscriptions":
                return J(Transcriptions.Where(j => j.AppointmentID == I("CurrentAppointment"))
                    .Select(j => new { Transcription = j.Html, Createdon = (DateTime?)j.CreatedOn, TranscriptionStatus = Status(j.StatusID) }));
            case "getappointmentusingdate":
            {
                var d = Date(S("AppointmentDate"), false)?.Date;
                return J(Appointments.Where(a => a.ClientStaffID == I("ClientStaffId") && a.Date == d).OrderBy(a => a.Time).Select(Appointment));
            }
            case "getanappointmentdata":
            {
                if (!Authorized(c)) return Results.Unauthorized();
                var a = Ap(int.TryParse(Body<string>(body), out var id) ? id : 0);
                return J(a == null ? null : Appointment(a));
            }
            case "getappointmentinfo":
            {
                var a = Ap(I("appoId"));
                if (a == null) return J(null);
                var j = JobOf(a); var p = Pt(a.PatientID); var r = Rf(a.ReffererID);
                var links = j?.Refs ?? (a.ReffererID is int rid ? new List<Link> { new() { Id = rid, Primary = true } } : new());
                return J(new
                {
                    AppointmentDate = a.Date, a.AppointmentID, AppointmentTime = (TimeSpan?)TimeSpan.Parse(a.Time), AudioID = j?.AudioID, ClientStaffID = (int?)a.ClientStaffID,
                    CreatedBy = St(j?.CreatedBy ?? a.ClientStaffID)?.UserName, DOB = p?.DOB, DocumentTypeID = j?.DocumentTypeID, EMRID = p?.EMRID, FirstName = p?.FirstName,
                    Gender = p?.Gender, LastName = p?.LastName, Length = j?.Length, LocationID = j?.LocationID, OnHold = j?.OnHold, Path = j?.Path, a.PatientID,
                    PatientName = Name(p), a.ReffererID, RefFirstName = r?.FirstName, RefLastName = r?.LastName, RefMiddleName = r?.MiddleName, STAT = j?.STAT,
                    Uploaded = j != null, associates = Associates(links),
                    patientdtlsappo = new
                    {
                        a.PatientID, FirstName = p?.FirstName, LastName = p?.LastName, PatientName = Name(p), EMRID = p?.EMRID, DOB = p?.DOB, Gender = p?.Gender,
                        TranscriptionStatusId = j?.StatusID, StatusName = j == null ? null : Status(j.StatusID), CheckedoutTo = j?.CheckedOutTo,
                        Transcriptionist = St(j?.CheckedOutTo)?.DisplayName
                    }
                });
            }
            case "adddictationmobiletodb":
            case "addblankdictationmobiletodb":
            {
                if (!Authorized(c)) return Results.Unauthorized();
                var d = Body<Dictation>(body);
                var a = Ap(d.AppointmentID);
                if (a == null && method.ToLowerInvariant() == "adddictationmobiletodb") return Results.Text("Appointment not found");
                var created = Date(d.CreatedOn, true) ?? DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
                if (a == null)
                    Appointments.Add(a = new Appt { AppointmentID = Appointments.Max(x => x.AppointmentID) + 1, ClientStaffID = d.ClientStaffID, Date = created.Date, Time = created.ToString("HH:mm:ss") });
                Reschedule(a, d.AppointmentDate, d.AppoTime);
                a.PatientID = d.Patientid > 0 ? d.Patientid : a.PatientID;
                a.ReffererID = d.Reffererid > 0 ? d.Reffererid : a.ReffererID;
                var j = JobOf(a);
                if (j == null || j.StatusID > 1)
                    Transcriptions.Add(j = new Job { TID = Transcriptions.Max(x => x.TID) + 1, AudioID = Transcriptions.Max(x => x.AudioID) + 1, AppointmentID = a.AppointmentID, StatusID = 1 });
                j.ClientStaffID = d.ClientStaffID; j.CreatedBy = d.CreatedBy; j.CreatedOn = created; j.Length = d.Length; j.UploadStatus = d.UploadStatus;
                j.Path = string.Join('/', (d.Path ?? "").Split('\\', '/', StringSplitOptions.RemoveEmptyEntries));
                j.DocumentTypeID = d.DocumentTypeID ?? 0; j.LocationID = d.LocationID ?? 0; j.STAT = d.StatDoc; j.OnHold = d.OnHold; j.PatientID = a.PatientID;
                if (a.ReffererID is int ar && j.Refs.Count == 0) j.Refs.Add(new Link { Id = ar, Primary = true });
                return Results.Text("success");
            }
            case "removeappointment":
            {
                var a = Ap(I("Appoid")); var j = a == null ? null : JobOf(a);
                if (a == null || j?.StatusID > 1) return J(false);
                Appointments.Remove(a);
                Transcriptions.RemoveAll(x => x.AppointmentID == a.AppointmentID);
                return J(true);
            }
            case "checkappointmentforupdate":
            {
                var a = Ap(I("appoid")); var j = a == null ? null : JobOf(a);
                return J(a != null && !(j?.StatusID > 1) && j?.CheckedOutTo == null);
            }
            case "gettransstatusfordvm1":
            {
                var mine = Transcriptions.Where(j => j.ClientStaffID == I("csid")).ToList();
                return J(Enumerable.Range(1, Statuses.Count).Select(i => new { Status = Status(i), Count = mine.Count(j => j.StatusID == i), TranscriptionStatusID = i })
                    .Where(x => x.Count > 0 || x.TranscriptionStatusID > 16));
            }
            case "searchtranscription":
            {
                DateTime? a1 = Date(S("Appo1"), false), a2 = Date(S("Appo2"), false), c1 = Date(S("CreatedON"), false), c2 = Date(S("CreatedON1"), false);
                return J(Transcriptions.Where(j => j.ClientStaffID == I("csId") && Has(Name(Pt(j.PatientID)), S("ptName"))
                        && (I("ptId") == null || j.PatientID == I("ptId")) && (I("DocTypeId") == null || j.DocumentTypeID == I("DocTypeId"))
                        && (I("LocId") == null || j.LocationID == I("LocId")) && (I("TID") == null || j.TID == I("TID"))
                        && (I("statusID") == null || j.StatusID == I("statusID"))
                        && !(ADate(j) < a1?.Date) && !(ADate(j) > a2?.Date) && !(j.CreatedOn.Date < c1?.Date) && !(j.CreatedOn.Date > c2?.Date))
                    .Select(Row));
            }
            case "gettranscription": return J(Jb(I("tid"))?.Html);
            case "gethtmlpath": return J(Jb(I("id"))?.Letter);
            case "updatetransctiptionbytranscriptionid":
            case "updatetranscription":
            {
                var j = Jb(I("transId")); var html = S("Transcription");
                if (j != null)
                {
                    j.Letter = j.Html != "" && j.Letter.Contains(j.Html) ? j.Letter.Replace(j.Html, html) : j.Letter == "" ? html : j.Letter;
                    j.Html = html;
                }
                return method.ToLowerInvariant() == "updatetranscription" ? J(j == null ? "" : html) : J(j == null ? 0 : 1);
            }
            case "completetranscription":
            {
                var j = Jb(I("tid"));
                if (j == null || j.StatusID < 17 || j.StatusID > 22) return J(0);
                j.StatusID = 23; j.CompletedBy = I("csid");
                return J(1);
            }
            case "getcomment": return J(Jb(I("tid"))?.Comment);
            case "updatecommentbytid":
            {
                var j = Jb(I("transId"));
                if (j != null) j.Comment = S("comment");
                return J(j == null ? 0 : 1);
            }
            case "getaudioinfo":
            {
                var j = Jb(I("tid")) ?? Transcriptions.Find(x => x.AudioID == I("audioid"));
                if (j == null) return J(null);
                var p = Pt(j.PatientID); var s = St(j.ClientStaffID);
                return J(new
                {
                    AudioID = j.AudioID, Client.ClientName, Client.ClientId, uploadedBy = j.CreatedBy, userId = j.ClientStaffID, s?.UserName, j.CreatedBy,
                    Createdon = (DateTime?)j.CreatedOn, DocumentTypeID = (int?)j.DocumentTypeID, DocType = DocName(j),
                    LocationId = (int?)j.LocationID, Location = LocName(j), AppointmentDate = (DateTime?)ADate(j),
                    PatientId = j.PatientID, Patient = Name(p), Gender = p?.Gender, DOB = p?.DOB, Folder = Status(j.StatusID), TranscriptionId = (int?)j.TID,
                    Clinicion = s?.DisplayName, j.Enclosure,
                    cosigne = j.Cosigners.Select((id, i) => new { ClientStaffID = id, Priority = (int?)(i + 1), St(id)?.FirstName, St(id)?.LastName, SignaturePath = (string)null }),
                    associates = Associates(j.Refs), reffrs = j.Refs.Select(l => Rf(l.Id) with { IsPrimaryAddressee = l.Primary }),
                    ptDtls = p == null ? new List<Patient>() : [p], AppoTime = Ap(j.AppointmentID)?.Time[..5]
                });
            }
            case "getalldictators":
                return J(Staff.Where(x => x.IsDictator && x.ClientStaffID != I("csid")).Select(x => new { ClientStaffID = (int?)x.ClientStaffID, x.FirstName, x.LastName }));
            case "updatetransinfo":
            {
                var u = Body<TransUpdate>(body);
                var j = Jb(u.TranscriptionId);
                if (j == null) return Results.Text("Transcription not found");
                j.PatientID = u.ptDtls?.Count > 0 ? Save(u.ptDtls[^1]) : null;
                j.Refs = (u.reffrs ?? []).Select(r => new Link { Id = Save(r), Primary = r.IsPrimaryAddressee == true }).ToList();
                j.Cosigners = (u.cosigne ?? []).Select(x => x.ClientStaffID).ToList();
                j.Enclosure = u.Encl;
                if (!string.IsNullOrEmpty(u.AppointmentDate))
                {
                    var a = Ap(j.AppointmentID);
                    if (a == null)
                        Appointments.Add(a = new Appt { AppointmentID = Appointments.Max(x => x.AppointmentID) + 1, ClientStaffID = j.ClientStaffID, Time = j.CreatedOn.ToString("HH:mm:ss") });
                    j.AppointmentID = a.AppointmentID;
                    Reschedule(a, u.AppointmentDate, u.AppoTime);
                }
                if (Ap(j.AppointmentID) is Appt ap) (ap.PatientID, ap.ReffererID) = (j.PatientID, j.Refs.Find(l => l.Primary)?.Id);
                return Results.Text("success");
            }
            case "getfilteredpatientlist":
                return J(Patients.Where(p => Has(p.FirstName, S("fnm")) && Has(p.LastName, S("lnm"))));
            case "getfilteredpatient": return J(Pt(I("piId")) ?? new Patient());
            case "updatepatientinfo": return Results.Text(Save(JsonDocument.Parse(body).RootElement.GetProperty("ptVm").Deserialize<Patient>(Json)).ToString());
            case "getfilteredrefferers":
                return J(Referrers.Where(r => Has(r.FirstName, S("fnm")) && Has(r.LastName, S("lnm"))));
            case "getfilteredrefferer": return J(Rf(I("refId")) ?? new Referrer());
            case "updaterefinfo": return Results.Text(Save(JsonDocument.Parse(body).RootElement.GetProperty("rfVm").Deserialize<Referrer>(Json)).ToString());
            case "getpatienthistrydetailsbytranscriptionid":
            {
                var j0 = Jb(I("transcriptionId"));
                if (j0 == null) return J(new object[0]);
                return J(Transcriptions.Where(j => j == j0 || (j0.PatientID != null && j.PatientID == j0.PatientID)).OrderBy(j => j != j0).ThenByDescending(ADate)
                    .Select(j => new
                    {
                        AppointmentDate = (DateTime?)ADate(j), TranscriptionID = j.TID, PatientName = Name(Pt(j.PatientID)), j.PatientID,
                        DocType = DocName(j), ClientStaffID = (int?)j.ClientStaffID,
                        St(j.ClientStaffID)?.FirstName, St(j.ClientStaffID)?.LastName, Transcription = j.Html
                    }));
            }
        }
        return Results.NotFound();
    }
}
