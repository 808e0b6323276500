// Replacement of the directory web API (the real one cannot be reached here). Every route that the app
// calls, answered from data kept in memory and loaded at start from data.json beside this program.
// The key segment of each route is ignored. Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();

var json = new JsonSerializerOptions
{
    PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true, Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
};
var dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
var data = JsonSerializer.Deserialize<Directory>(File.ReadAllText(dataFile), json);
var gate = new object();
const int DefaultStep = 10;

IResult Json(object value) => Results.Content(JsonSerializer.Serialize(value, json), "application/json");
IResult Text(string value) => Results.Text(value, "text/plain");
int Int(string text, int fallback) => int.TryParse(text, out var number) ? number : fallback;

// Places of a list: never the deleted ones (99); the governorate and the search text when given.
IEnumerable<Place> Listed(string gov, string search) => data.Places.Where(p => p.active_or_not != 99
    && (string.IsNullOrEmpty(gov) || p.Governarate == gov)
    && (string.IsNullOrEmpty(search) || p.subject.Contains(search, StringComparison.OrdinalIgnoreCase)));

// A page of rows after id Location; the first page starts with the header row (largest id, count).
List<Row> Page(List<Place> matching, string location, string step)
{
    var after = Int(location, 0);
    var rows = new List<Row>();
    if (after == 0)
        rows.Add(new Row(matching.Count == 0 ? 0 : matching.Max(p => p.id), matching.Count.ToString(), "Header"));
    rows.AddRange(matching.Where(p => p.id > after).OrderBy(p => p.id).Take(Int(step, DefaultStep))
        .Select(p => new Row(p.id, p.subject, p.Governarate)));
    return rows;
}

List<Place> OfCategory(HttpRequest r) => Listed(r.Query["Gov"], r.Query["search"])
    .Where(p => p.CatogryId == Int(r.Query["id"], 0) && (r.Query["activeOrNot"] == "0" || p.active_or_not == 1)).ToList();

app.MapGet("/api/XHomePage", () => Json(data.Categories));

app.MapGet("/api/XGetMaxCatogory", (HttpRequest r) =>
{
    lock (gate)
    {
        var id = Int(r.Query["CatogaryID"], 0);
        if (!r.Query.ContainsKey("Gov"))
        {
            var ids = Listed(null, null).Where(p => p.CatogryId == id).Select(p => p.id).ToList();
            return Text(ids.Count == 0 ? "0" : ids.Max().ToString());
        }
        var matching = Listed(r.Query["Gov"], null)
            .Where(p => p.CatogryId == id && (r.Query["activeOrNot"] == "0" || p.active_or_not == 1)).ToList();
        return Json(new[] { matching.Count == 0 ? 0 : matching.Max(p => p.id), matching.Count });
    }
});

IResult CategoryPage(HttpRequest r) { lock (gate) return Json(Page(OfCategory(r), r.Query["Location"], r.Query["step"])); }
app.MapGet("/api/XDetailPagesCounts", CategoryPage);
app.MapGet("/api/XDetailPages", CategoryPage);

app.MapGet("/api/XAuditPage", (HttpRequest r) =>
{
    lock (gate)
    {
        var all = r.Query["all"] == "yes";
        var matching = Listed(r.Query["Gov"], r.Query["search"])
            .Where(p => p.active_or_not == 0 && (all || p.CatogryId == Int(r.Query["id"], 0))).ToList();
        return Json(Page(matching, r.Query["Location"], r.Query["step"]));
    }
});

app.MapGet("/api/XAuditPage/{id:int}", (int id) => { lock (gate) return Json(data.Places.FirstOrDefault(p => p.id == id)); });
app.MapGet("/api/XXDetails/{key}/{id:int}", (int id) => { lock (gate) return Json(data.Places.FirstOrDefault(p => p.id == id)); });

app.MapGet("/api/XAuditUpdate/{key}/{id:int}/{catId:int}/{activeOrNot:int}/{subject}/{details}",
    (int id, int catId, int activeOrNot, string subject, string details) =>
{
    lock (gate)
    {
        var place = data.Places.FirstOrDefault(p => p.id == id);
        if (place == null)
            return Text("ID NOT FOUND");
        place.CatogryId = catId;
        place.active_or_not = activeOrNot;
        place.subject = subject;
        place.Details = details;
        return Text("Done");
    }
});

app.MapGet("/api/XLogin_Android/{key}/{phone}/{password}", (string phone, string password) =>
{
    lock (gate)
        return Json(data.Users.FirstOrDefault(u => u.PhoneNo == phone && u.userPassword == password));
});

app.MapGet("/api/XLogin_Android/{key}/{phone}/{password}/{newPassword}", (string phone, string password, string newPassword) =>
{
    lock (gate)
    {
        var user = data.Users.FirstOrDefault(u => u.PhoneNo == phone && u.userPassword == password);
        if (user == null)
            return Text("Not Authorized");
        user.userPassword = newPassword;
        return Text("Done");
    }
});

app.MapGet("/api/XLogin_Android/{key}/{phone}/{password}/{userName}/{gov}", (string phone, string password, string userName, string gov) =>
{
    lock (gate)
    {
        if (data.Users.Any(u => u.PhoneNo == phone))
            return Text("UsedBefore");
        data.Users.Add(new User { PhoneNo = phone, userPassword = password, UserName = userName, UserType = "user", Governarete = gov });
        return Text("Added Successfully");
    }
});

app.MapGet("/api/XTest/{key}/{catId:int}/{subject}/{gov}/{lat}/{lon}/{details}/{phone}",
    (int catId, string subject, string gov, string lat, string lon, string details, string phone) =>
{
    lock (gate)
    {
        if (!data.Users.Any(u => u.PhoneNo == phone))
            return Text("Not Authorized to Use this Service");
        if (Listed(gov, null).Any(p => p.CatogryId == catId && p.subject == subject))
            return Text("Added Before");
        data.Places.Add(new Place
        {
            id = data.Places.Max(p => p.id) + 1, CatogryId = catId, active_or_not = 0, subject = subject,
            Details = details, Governarate = gov, Latitude = lat, Longitude = lon
        });
        return Text("Added Successfully");
    }
});

app.MapGet("/api/XCommentsMobiles/{key}/{phone}/{userName}/{gov}/{comment}", (string phone, string userName, string gov, string comment) =>
{
    lock (gate)
    {
        if (new[] { phone, userName, gov, comment }.Any(string.IsNullOrWhiteSpace))
            return Text("Not Valid");
        if (data.Comments.Any(c => c.PhoneNo == phone && c.Comment == comment))
            return Text("CommentAddedBefore");
        data.Comments.Add(new UserComment { PhoneNo = phone, UserName = userName, Gov = gov, Comment = comment });
        return Text("Added Successfully");
    }
});

app.MapGet("/api/XSearch", (HttpRequest r) =>
{
    lock (gate)
    {
        var after = Int(r.Query["LastID"], 0);
        return Json(Listed(null, r.Query["search"])
            .Where(p => p.id > after && (r.Query["activeOrNot"] == "0" || p.active_or_not == 1))
            .OrderBy(p => p.id).Take(DefaultStep).Select(p => new Row(p.id, p.subject, p.Governarate)).ToList());
    }
});

app.MapGet("/", () => Text("LorvoNia directory server"));

app.Run();

record Row(int id, string subject, string Gov);

class Directory
{
    public List<Category> Categories { get; set; }
    public List<User> Users { get; set; }
    public List<Place> Places { get; set; }
    public List<UserComment> Comments { get; set; }
}

class Category
{
    public int id { get; set; }
    public string subject { get; set; }
    public string myColor { get; set; }
    public string ForgroundColor { get; set; }
    public string Iconns { get; set; }
}

class User
{
    public string PhoneNo { get; set; }
    public string userPassword { get; set; }
    public string UserName { get; set; }
    public string UserType { get; set; }
    public string Governarete { get; set; }
}

class Place
{
    public int id { get; set; }
    public int CatogryId { get; set; }
    public int active_or_not { get; set; }
    public string subject { get; set; }
    public string Details { get; set; }
    public string Governarate { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
}

class UserComment
{
    public string PhoneNo { get; set; }
    public string UserName { get; set; }
    public string Gov { get; set; }
    public string Comment { get; set; }
}
