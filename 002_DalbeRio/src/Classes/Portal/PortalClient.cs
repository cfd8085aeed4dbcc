/*
 * Talks to a JSON web API under api/v1 relative to a base URI and authenticates with a device
 * token held in an injected credential store. Registration and recovery post machine details
 * without a token, save the returned token and label, and hand back a recovery code. Every other
 * call loads the token from the store on each request and sends it as a Bearer header. SendAsync
 * is the single path for all requests: it serializes the body, turns non-success status codes into
 * PortalApiException and deserializes the reply.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace DalbeRio.Classes.Portal;

/// <summary>Spricht mit dem LamaPortal (api/v1). Authentifiziert per Geräte-Token (Bearer).</summary>
public sealed class PortalClient
{
    /// <summary>
    /// Web defaults use camelCase names and case-insensitive reading, so record properties such as
    /// DeviceToken match a deviceToken field in the JSON.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly HttpClient _http;
    private readonly string _appCode;
    private readonly string _appVersion;
    private readonly IPortalCredentialStore _store;

    public PortalClient(Uri portalBaseUri, string appCode, string appVersion, IPortalCredentialStore store, HttpClient? http = null)
    {
        _appCode = appCode;
        _appVersion = appVersion;
        _store = store;
        _http = http ?? new HttpClient();
        _http.BaseAddress = new Uri(portalBaseUri, "api/v1/");
    }

    /// <summary>
    /// The store is queried on every access, so a Clear or Save elsewhere shows up immediately.
    /// </summary>
    public bool IsRegistered => _store.Load() is not null;

    /// <summary>Name der Registrierung auf dem Server.</summary>
    public string? Label => _store.Load()?.Label;

    public void ClearCredentials() => _store.Clear();

    public async Task<string> RegisterAsync(string displayName, CancellationToken ct = default)
    {
        // The call is unauthorized because no token exists yet. SendAsync throws on failure, so
        // credentials are saved only after a successful reply.
        var result = await SendAsync<CredentialsResponse>(HttpMethod.Post, $"apps/{_appCode}/register",
            ContextBody(displayName), authorized: false, ct);
        _store.Save(new PortalCredentials(result.DeviceToken, result.Installation.Label));
        return result.RecoveryCode; // einmalig anzeigen / kopieren lassen
    }

    public async Task<string> RecoverAsync(string recoveryCode, CancellationToken ct = default)
    {
        var body = new { recoveryCode, host = Environment.MachineName, appVersion = _appVersion,
            os = RuntimeInformation.OSDescription, locale = CultureInfo.CurrentUICulture.Name };
        // The body matches ContextBody except that displayName is replaced by recoveryCode. Saving
        // overwrites any previously stored credentials.
        var result = await SendAsync<CredentialsResponse>(HttpMethod.Post, $"apps/{_appCode}/recover", body, authorized: false, ct);
        _store.Save(new PortalCredentials(result.DeviceToken, result.Installation.Label));
        return result.RecoveryCode; // neuer Recovery-Code
    }

    /// <summary>Portal-Login-Link.</summary>
    public async Task<Uri> CreatePortalUrlAsync(string? target = null, CancellationToken ct = default)
    {
        var result = await SendAsync<PortalSessionResponse>(HttpMethod.Post, "me/portal-session",
            new { target }, authorized: true, ct);
        return new Uri(result.Url);
    }

    public async Task OpenPortalAsync(string? target = null, CancellationToken ct = default)
    {
        var url = await CreatePortalUrlAsync(target, ct);
        // With shell execution the URL opens in its registered handler instead of being started as
        // an executable.
        Process.Start(new ProcessStartInfo(url.ToString()) { UseShellExecute = true });
    }

    /// <summary>Aktuelle News, Changelogs und Ankündigungen.</summary>
    public Task<PortalNews> GetNewsAsync(CancellationToken ct = default) =>
        SendAsync<PortalNews>(HttpMethod.Get, "me/news", body: null, authorized: true, ct);

    /// <summary>Eigener Benutzer samt Rolle und deren Berechtigungen.</summary>
    public Task<PortalMe> GetMeAsync(CancellationToken ct = default) =>
        SendAsync<PortalMe>(HttpMethod.Get, "me", body: null, authorized: true, ct);

    /// <summary>Aktualisiert Rechnername, Version, Betriebssystem und Sprache dieser Installation.</summary>
    public Task UpdateContextAsync(CancellationToken ct = default) =>
        SendAsync<PortalIdentity>(new HttpMethod("PATCH"), "me", ContextBody(null), authorized: true, ct);

    // --- intern ---

    private object ContextBody(string? displayName) =>
        new
        {
            displayName,
            host = Environment.MachineName,
            appVersion = _appVersion,
            os = RuntimeInformation.OSDescription,
            locale = CultureInfo.CurrentUICulture.Name
        };

    private async Task<T> SendAsync<T>(HttpMethod method, string path, object? body, bool authorized, CancellationToken ct)
    {
        using var request = new HttpRequestMessage(method, path);
        // Calls with a null body, such as the GETs, send no content at all.
        if (body is not null)
            request.Content = JsonContent.Create(body, options: JsonOptions);

        if (authorized)
        {
            // A missing registration fails locally with status 401 before any network call is
            // made.
            var creds = _store.Load() ?? throw new PortalApiException(401, "not_registered", "Diese Installation ist noch nicht registriert.");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", creds.DeviceToken);
        }

        using var response = await _http.SendAsync(request, ct);

        if (!response.IsSuccessStatusCode)
        {
            ApiErrorBody? error = null;
            // Reading the error body is best effort and only JSON parse errors are swallowed. A
            // 500 reply with an HTML body therefore yields code "http_error" and message "Fehler
            // 500.".
            try { error = await response.Content.ReadFromJsonAsync<ApiErrorBody>(JsonOptions, ct); }
            catch (JsonException) { /* kein JSON */ }
            throw new PortalApiException((int)response.StatusCode, error?.Error ?? "http_error",
                error?.Message ?? $"Fehler {(int)response.StatusCode}.");
        }

        // On success the body is deserialized into T. UpdateContextAsync reads a PortalIdentity
        // but ignores it.
        return (await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct))!;
    }

    private sealed record ApiErrorBody(string Error, string Message);

    /// <summary>
    /// Only DeviceToken and Installation.Label are stored. RecoveryCode is returned to the caller
    /// and not kept.
    /// </summary>
    private sealed record CredentialsResponse(string DeviceToken, string RecoveryCode, PortalIdentity Installation);

    private sealed record PortalSessionResponse(string Url, int ExpiresInSeconds);
}
