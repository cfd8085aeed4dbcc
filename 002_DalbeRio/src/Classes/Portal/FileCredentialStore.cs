using System.Text.Json;

namespace DalbeRio.Classes.Portal;

/// <summary>Legt die Portal-Zugangsdaten als JSON-Datei ab.</summary>
public sealed class FileCredentialStore(string path) : IPortalCredentialStore
{
    public PortalCredentials? Load()
    {
        try
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<PortalCredentials>(File.ReadAllText(path)) : null;
        }
        catch (Exception)
        {
            // Unlesbare Datei: gilt als nicht registriert.
            return null;
        }
    }

    public void Save(PortalCredentials credentials)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(credentials));
    }

    public void Clear() => File.Delete(path);
}
