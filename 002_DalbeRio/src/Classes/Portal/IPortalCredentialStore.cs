namespace DalbeRio.Classes.Portal;

/// <summary>Persists the optional portal credentials.</summary>
public interface IPortalCredentialStore
{
    /// <summary>
    /// Returns the stored credentials, which are optional and may be absent.
    /// </summary>
    PortalCredentials? Load();

    void Save(PortalCredentials credentials);

    void Clear();
}
