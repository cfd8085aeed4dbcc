using System.Text.Json;

namespace DalbeRio.Classes.RsiWebsiteStatus;

/// <summary>
/// Liest den Status der RSI-Dienste von der Statusseite (cState, index.json).
/// </summary>
public class RsiStatusClient
{
    private const string StatusUrl = "https://status.robertsspaceindustries.com/index.json";

    private static readonly HttpClient http = new HttpClient();

    /// <summary>
    /// A non-blank LAMA_STATUS_URL replaces the built-in address. Transport and parse errors are
    /// not caught here; the caller shows the error text on all three dots.
    /// </summary>
    public async Task<(ServiceStatus platform, ServiceStatus pu, ServiceStatus electronicAccess)> GetStatusAsync()
    {
        var json = await http.GetStringAsync(Environment.GetEnvironmentVariable("LAMA_STATUS_URL") is { } url && !string.IsNullOrWhiteSpace(url) ? url : StatusUrl);
        using var doc = JsonDocument.Parse(json);
        var systems = doc.RootElement.GetProperty("systems").EnumerateArray().ToList();

        // Ein fehlendes System zählt als Fehler.
        ServiceStatus Find(string name) => systems
            .Where(s => s.GetProperty("name").GetString() == name)
            .Select(s => Map(s.GetProperty("status").GetString()))
            .DefaultIfEmpty(ServiceStatus.Error)
            .First();

        return (Find("Platform"), Find("Persistent Universe"), Find("Electronic Access"));
    }

    private static ServiceStatus Map(string? status) => status switch
    {
        "operational" => ServiceStatus.Operational,
        "maintenance" => ServiceStatus.UnderMaintenance,
        "degraded" => ServiceStatus.Degraded,
        "partial" => ServiceStatus.PartialOutage,
        _ => ServiceStatus.Error,
    };
}
