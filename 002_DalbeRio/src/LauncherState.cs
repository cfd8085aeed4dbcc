/*
 * Enumerates three launcher states: Stopped, LauncherRunning and GameRunning.
 */
namespace DalbeRio;

public enum LauncherState
{
    Stopped,
    LauncherRunning,
    GameRunning,
}
