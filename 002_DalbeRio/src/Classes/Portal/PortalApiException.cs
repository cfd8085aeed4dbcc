namespace DalbeRio.Classes.Portal;

/// <summary>Fehlerantwort des Portals (HTTP-Status, Fehlercode und Meldung).</summary>
public sealed class PortalApiException(int status, string code, string message) : Exception(message)
{
    public int Status { get; } = status;

    public string Code { get; } = code;
}
