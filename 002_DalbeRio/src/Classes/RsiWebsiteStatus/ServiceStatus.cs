/*
 * Enumerates five service status values, from Operational through PartialOutage to Error.
 */
namespace DalbeRio.Classes.RsiWebsiteStatus;

public enum ServiceStatus
{
    Operational,
    UnderMaintenance,
    Degraded,
    PartialOutage,
    Error,
}
