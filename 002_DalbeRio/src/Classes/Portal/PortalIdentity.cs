namespace DalbeRio.Classes.Portal;

/// <summary>Die Installation, wie sie der Server kennt.</summary>
public sealed record PortalIdentity(string Label);
