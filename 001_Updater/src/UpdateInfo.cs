namespace Updater
{
    /// <summary>
    /// Inhalt der version.json, z.B. {"version":"1.3.0","url":"https://…/setup.exe","sha256":"…"}.
    /// </summary>
    public class UpdateInfo
    {
        public string Version { get; set; } = "";
        public string Url { get; set; } = "";
        public string Sha256 { get; set; } = "";
    }
}
