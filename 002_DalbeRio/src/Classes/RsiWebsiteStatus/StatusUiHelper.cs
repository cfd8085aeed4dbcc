using DalbeRio.Classes.Design;

namespace DalbeRio.Classes.RsiWebsiteStatus;

/// <summary>
/// Zeigt einen Dienststatus als Text und Farbe eines Statuspunkts an.
/// </summary>
public static class StatusUiHelper
{
    public static void Apply(StatusDot dot, ServiceStatus status)
    {
        (dot.Text, dot.ForeColor) = status switch
        {
            ServiceStatus.Operational => (Loc.Get("Status.KeineStorung"), Theme.Ok),
            ServiceStatus.UnderMaintenance => (Loc.Get("Status.Wartung"), Theme.Warn),
            ServiceStatus.Degraded => (Loc.Get("Status.Beeintraechtig"), Theme.Warn),
            ServiceStatus.PartialOutage => (Loc.Get("Status.TeilAusfall"), Theme.Danger),
            _ => (Loc.Get("Status.Stoerung"), Theme.Danger),
        };
    }
}
