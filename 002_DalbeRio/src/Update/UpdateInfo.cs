/*
 * Shape of the update manifest that the update check deserializes.
 */
namespace DalbeRio.Update;

public class UpdateInfo
{
    public string version { get; set; }
    public string downloadUrl { get; set; }
    public string[] releaseNotes { get; set; }
    public bool mandatory { get; set; }
}
