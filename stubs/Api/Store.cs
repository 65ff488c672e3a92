// Part of the backend stand-in (see ApiServer): its data, held in memory as the JSON objects that
// the app sends, starting from seed.json.
using System.Text.Json.Nodes;

namespace Api;

public class Store
{
    private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);
    private static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(7);

    private readonly object _lock = new();
    private readonly Dictionary<string, Dictionary<int, JsonObject>> _lists = new();
    private readonly Dictionary<string, int> _lastIds = new();
    private readonly List<JsonObject> _sessions = new();

    public Store(string seedFile)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
        foreach (var (kind, items) in seed)
        {
            foreach (var item in items.AsArray())
            {
                Put(kind, item.DeepClone().AsObject());
            }
        }
    }

    /// <summary>
    /// The user for a seed account with this name and password, with new tokens; else null.
    /// </summary>
    public JsonObject Login(string name, string password)
    {
        lock (_lock)
        {
            var account = List("user").Values.FirstOrDefault(user => (string)user["Name"] == name && (string)user["Password"] == password);
            return account == null ? null : StartSession(account);
        }
    }

    /// <summary>
    /// The signed-in user for an access token that has not expired; else null.
    /// </summary>
    public JsonObject GetSession(string accessToken)
    {
        lock (_lock)
        {
            var session = _sessions.FirstOrDefault(s => (string)s["AccessToken"] == accessToken);
            return session != null && session["AccessTokenExpirationDate"].GetValue<DateTime>() > DateTime.Now ? (JsonObject)session.DeepClone() : null;
        }
    }

    /// <summary>
    /// The user with new tokens for a refresh token that has not expired; else null.
    /// </summary>
    public JsonObject Refresh(string refreshToken)
    {
        lock (_lock)
        {
            var session = _sessions.FirstOrDefault(s => (string)s["RefreshTokens"][0]["Token"] == refreshToken);
            if (session == null || session["RefreshTokens"][0]["ExpirationDate"].GetValue<DateTime>() <= DateTime.Now)
            {
                return null;
            }
            return StartSession(List("user")[(int)session["Id"]]);
        }
    }

    private JsonObject StartSession(JsonObject account)
    {
        var now = DateTime.Now;
        var session = new JsonObject
        {
            ["Id"] = (int)account["Id"],
            ["Name"] = (string)account["Name"],
            ["Role"] = account["Role"].DeepClone(),
            ["AccessToken"] = Guid.NewGuid().ToString("N"),
            ["AccessTokenExpirationDate"] = now + AccessTokenLifetime,
            ["RefreshTokens"] = new JsonArray(new JsonObject
            {
                ["Token"] = Guid.NewGuid().ToString("N"),
                ["ExpirationDate"] = now + RefreshTokenLifetime
            })
        };
        _sessions.Add(session);
        return (JsonObject)session.DeepClone();
    }

    public List<JsonObject> GetAll(string kind)
    {
        lock (_lock)
        {
            return List(kind).Values.Select(item => Read(kind, item)).ToList();
        }
    }

    public JsonObject Get(string kind, int id)
    {
        lock (_lock)
        {
            return List(kind).TryGetValue(id, out var item) ? Read(kind, item) : null;
        }
    }

    /// <summary>
    /// Stores the item under the next free Id and returns it with that Id.
    /// </summary>
    public JsonObject Add(string kind, JsonObject item)
    {
        lock (_lock)
        {
            item["Id"] = _lastIds.GetValueOrDefault(kind) + 1;
            Put(kind, item);
            return Read(kind, item);
        }
    }

    /// <summary>
    /// Replaces the item with the same Id; false when there is none.
    /// </summary>
    public bool Update(string kind, JsonObject item)
    {
        lock (_lock)
        {
            int id = (int?)item["Id"] ?? 0;
            if (!List(kind).ContainsKey(id))
            {
                return false;
            }
            List(kind)[id] = item;
            return true;
        }
    }

    public bool Delete(string kind, int id)
    {
        lock (_lock)
        {
            return List(kind).Remove(id);
        }
    }

    /// <summary>
    /// The cars with a Requested or Confirmed reservation whose planned period overlaps from..to;
    /// with from equal to to, those booked at that moment.
    /// </summary>
    public HashSet<int> GetBookedCarIds(DateTime from, DateTime to)
    {
        lock (_lock)
        {
            return List("reservation").Values
                .Where(reservation => ((int?)reservation["Status"] ?? 0) is 0 or 1
                    && reservation["ReservationPickUpDateTime"].GetValue<DateTime>() < to
                    && reservation["ReservationDropOffDateTime"].GetValue<DateTime>() > from)
                .Select(reservation => (int)reservation["CarId"])
                .ToHashSet();
        }
    }

    public List<JsonObject> GetAvailableCars(DateTime from, DateTime to)
    {
        var booked = GetBookedCarIds(from, to);
        return GetAll("car").Where(car => !booked.Contains((int)car["Id"])).ToList();
    }

    private Dictionary<int, JsonObject> List(string kind)
    {
        if (!_lists.TryGetValue(kind, out var list))
        {
            _lists[kind] = list = new Dictionary<int, JsonObject>();
        }
        return list;
    }

    private void Put(string kind, JsonObject item)
    {
        int id = (int)item["Id"];
        List(kind)[id] = item;
        _lastIds[kind] = Math.Max(_lastIds.GetValueOrDefault(kind), id);
    }

    /// <summary>
    /// A copy to send; a reservation comes with its customer and car filled in.
    /// </summary>
    private JsonObject Read(string kind, JsonObject item)
    {
        var copy = (JsonObject)item.DeepClone();
        if (kind == "reservation")
        {
            copy["Customer"] = List("customer").GetValueOrDefault((int)item["CustomerId"])?.DeepClone();
            copy["Car"] = List("car").GetValueOrDefault((int)item["CarId"])?.DeepClone();
        }
        return copy;
    }
}
