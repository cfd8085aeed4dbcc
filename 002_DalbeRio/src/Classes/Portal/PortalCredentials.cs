namespace DalbeRio.Classes.Portal;

/// <summary>Geräte-Token und Name der Registrierung, wie sie der Store ablegt.</summary>
public sealed record PortalCredentials(string DeviceToken, string Label);
