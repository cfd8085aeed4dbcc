namespace DalbeRio.Classes.Portal;

/// <summary>Antwort von GET me.</summary>
public sealed class PortalMe;
