namespace DalbeRio.Classes.Portal;

/// <summary>Antwort von GET me/news.</summary>
public sealed class PortalNews;
