// Stand-in für die api/v1 des Ticket-Portals (ein Anmeldedienst), geschrieben nach den Aufrufen
// von DalbeRio.Classes.Portal.PortalClient: Registrierung, Wiederherstellung per Recovery-Code,
// Portal-Sitzungslink sowie me, me/news und PATCH me. Die Registrierungen liegen nur im Speicher.
// Aufruf: mono PortalServer.exe [Port | Präfix], z. B. "5080" oder "http://127.0.0.1:5080/".
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PortalServer;

public sealed class PortalApi
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly HttpListener _listener = new();
    private readonly Dictionary<string, Registration> _byToken = [];
    private readonly Dictionary<string, Registration> _byRecoveryCode = new(StringComparer.OrdinalIgnoreCase);
    private string _prefix = "";

    public static void Main(string[] args)
    {
        string arg = args.Length > 0 ? args[0] : "5080";
        string prefix = int.TryParse(arg, out int port) ? $"http://127.0.0.1:{port}/" : arg;
        new PortalApi().Start(prefix);
        Console.WriteLine("PortalServer läuft auf " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Startet den Server unter dem Präfix (mit abschließendem '/').</summary>
    public void Start(string prefix)
    {
        _prefix = prefix;
        _listener.Prefixes.Add(prefix);
        _listener.Start();
        _ = Task.Run(LoopAsync);
    }

    public void Stop() => _listener.Close();

    private async Task LoopAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; } // beendet
            // Nacheinander abgearbeitet, daher ohne Sperren.
            try { Handle(ctx); }
            catch (Exception ex) { Reply(ctx.Response, 500, new ApiError("server_error", ex.Message)); }
        }
    }

    private void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        string path = req.Url!.AbsolutePath;
        int api = path.IndexOf("/api/v1/", StringComparison.Ordinal);
        string route = api < 0 ? path : path.Substring(api + "/api/v1/".Length);
        string[] parts = route.Trim('/').Split('/');
        string method = req.HttpMethod;
        Console.WriteLine($"{method} {route}");

        if (method == "POST" && parts is ["apps", _, "register"])
        {
            var body = ReadBody(req);
            var reg = new Registration { Label = body.DisplayName ?? "" };
            reg.Update(body);
            Reply(ctx.Response, 200, Issue(reg));
            return;
        }
        if (method == "POST" && parts is ["apps", _, "recover"])
        {
            var body = ReadBody(req);
            if (body.RecoveryCode is null || !_byRecoveryCode.TryGetValue(body.RecoveryCode.Trim(), out var reg))
            {
                Reply(ctx.Response, 404, new ApiError("invalid_recovery_code", "Der Wiederherstellungscode ist ungültig."));
                return;
            }
            // Alter Token und alter Code verlieren ihre Gültigkeit.
            _byToken.Remove(reg.Token);
            _byRecoveryCode.Remove(reg.RecoveryCode);
            reg.Update(body);
            Reply(ctx.Response, 200, Issue(reg));
            return;
        }

        // Alles unter me/ braucht einen gültigen Bearer-Token.
        string? auth = req.Headers["Authorization"];
        string token = auth?.StartsWith("Bearer ", StringComparison.Ordinal) == true ? auth.Substring(7) : "";
        if (parts is not ["me", ..] || !_byToken.TryGetValue(token, out var me))
        {
            if (parts is ["me", ..])
                Reply(ctx.Response, 401, new ApiError("invalid_token", "Der Geräte-Token ist ungültig."));
            else
                Reply(ctx.Response, 404, new ApiError("not_found", "Unbekannter Pfad."));
            return;
        }

        switch (method, parts)
        {
            case ("POST", ["me", "portal-session"]):
                Reply(ctx.Response, 200, new { url = $"{_prefix}portal/session/{NewSecret(16)}", expiresInSeconds = 300 });
                break;
            case ("GET", ["me"]):
                Reply(ctx.Response, 200, new { me.Label, me.Host, me.AppVersion, me.Os, me.Locale });
                break;
            case ("GET", ["me", "news"]):
                Reply(ctx.Response, 200, new { items = Array.Empty<object>() });
                break;
            case ("PATCH", ["me"]):
                me.Update(ReadBody(req));
                Reply(ctx.Response, 200, new { me.Label });
                break;
            default:
                Reply(ctx.Response, 404, new ApiError("not_found", "Unbekannter Pfad."));
                break;
        }
    }

    /// <summary>Vergibt neuen Token und neuen Recovery-Code.</summary>
    private object Issue(Registration reg)
    {
        reg.Token = NewSecret(32);
        reg.RecoveryCode = $"{NewSecret(4)}-{NewSecret(4)}-{NewSecret(4)}".ToUpperInvariant();
        _byToken[reg.Token] = reg;
        _byRecoveryCode[reg.RecoveryCode] = reg;
        return new { deviceToken = reg.Token, recoveryCode = reg.RecoveryCode, installation = new { label = reg.Label } };
    }

    private static string NewSecret(int bytes)
    {
        var data = new byte[bytes];
        using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(data);
        return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant();
    }

    private static RequestBody ReadBody(HttpListenerRequest req)
    {
        using var reader = new StreamReader(req.InputStream, Encoding.UTF8);
        string json = reader.ReadToEnd();
        return json.Length == 0 ? new RequestBody() : JsonSerializer.Deserialize<RequestBody>(json, JsonOptions) ?? new RequestBody();
    }

    private static void Reply(HttpListenerResponse res, int status, object body)
    {
        byte[] data = JsonSerializer.SerializeToUtf8Bytes(body, body.GetType(), JsonOptions);
        res.StatusCode = status;
        res.ContentType = "application/json; charset=utf-8";
        res.ContentLength64 = data.Length;
        res.OutputStream.Write(data, 0, data.Length);
        res.Close();
    }

    private sealed record ApiError(string Error, string Message);

    private sealed class RequestBody
    {
        public string? DisplayName { get; set; }
        public string? RecoveryCode { get; set; }
        public string? Host { get; set; }
        public string? AppVersion { get; set; }
        public string? Os { get; set; }
        public string? Locale { get; set; }
    }

    private sealed class Registration
    {
        public string Label { get; set; } = "";
        public string Token { get; set; } = "";
        public string RecoveryCode { get; set; } = "";
        public string? Host { get; set; }
        public string? AppVersion { get; set; }
        public string? Os { get; set; }
        public string? Locale { get; set; }

        public void Update(RequestBody body)
        {
            (Host, AppVersion, Os, Locale) = (body.Host, body.AppVersion, body.Os, body.Locale);
        }
    }
}
