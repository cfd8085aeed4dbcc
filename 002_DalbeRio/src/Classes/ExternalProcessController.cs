/*
 * Controls one external program, which is found by process name for IsRunning and StopAsync and
 * launched from an executable path by Start. Both values are fixed at construction, so one
 * instance can start and stop the program repeatedly. Start keeps no handle to what it launches,
 * so stopping looks the program up by name again and affects every process with that name.
 * StopAsync first asks each process to close, waits, and only then kills it. Errors are logged
 * through NLog: Start rethrows them, while the other methods return false.
 */
using System.Diagnostics;
using NLog;

namespace DalbeRio.Classes
{
    public class ExternalProcessController
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly string _processName;
        private readonly string _exePath;

        public ExternalProcessController(string processName, string exePath)
        {
            _processName = processName;
            _exePath = exePath;
        }

        /// <summary>
        /// Checks whether the configured process is currently running.
        /// </summary>
        public bool IsRunning()
        {
            try
            {
                // Any process with this name counts, whoever started it; a lookup error reads as
                // not running.
                return Process.GetProcessesByName(_processName).Any();
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error checking process " + _processName);
                return false;
            }
        }

        /// <summary>
        /// Starts the configured process from its executable path.
        /// </summary>
        public void Start()
        {
            try
            {
                // Checking first gives a clear log line; the FileNotFoundException is then caught
                // below, logged again and rethrown.
                if (!File.Exists(_exePath))
                {
                    log.Error("File not found: " + _exePath);
                    throw new FileNotFoundException("File not found", _exePath);
                }

                Process.Start(_exePath);
                log.Info($"{_processName} started: {_exePath}");
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error starting " + _processName);
                // Rethrowing with throw keeps the stack trace; since Start returns nothing, the
                // exception is the caller's only failure signal.
                throw;
            }
        }

        /// <summary>
        /// Attempts to close the process cleanly (WM_CLOSE); falls back to Kill() if not responding within the timeout.
        /// </summary>
        public async Task<bool> StopAsync(int timeoutMs = 5000)
        {
            try
            {
                var processes = Process.GetProcessesByName(_processName);
                // Nothing to stop counts as success.
                if (processes.Length == 0)
                {
                    log.Info($"{_processName} is not running.");
                    return true;
                }

                bool allStopped = true;
                foreach (var process in processes)
                {
                    log.Info($"Attempting to gracefully stop {_processName} (PID {process.Id})...");

                    // CloseMainWindow returns false when the process has no main window to close,
                    // and control then goes straight to Kill() without a wait.
                    bool closeRequested = process.CloseMainWindow();
                    if (closeRequested)
                    {
                        log.Info("CloseMainWindow() sent. Waiting for exit...");
                        // Each instance can take up to two timeouts, close plus kill, and
                        // instances are handled one after another: with the default 5000 ms, two
                        // unresponsive instances can take about 20 s.
                        bool exited = await WaitForExitAsync(process, timeoutMs);

                        if (exited)
                        {
                            log.Info($"{_processName} exited cleanly.");
                            continue;
                        }
                    }

                    log.Warn($"{_processName} not responding. Fallback: Kill()");
                    process.Kill();
                    // Kill() is asynchronous, so the exit is awaited before the instance counts as
                    // stopped.
                    bool killedExited = await WaitForExitAsync(process, timeoutMs);

                    if (killedExited)
                    {
                        log.Info($"{_processName} terminated via Kill().");
                        continue;
                    }

                    log.Error($"{_processName} could not be terminated.");
                    allStopped = false;
                }

                // Every instance with the name is stopped; false when any survived both the close
                // request and Kill().
                return allStopped;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error stopping " + _processName);
                return false;
            }
        }

        /// <summary>
        /// WaitForExit(int) blocks and returns true only if the process exits within the timeout,
        /// so it runs on a pool thread to keep callers responsive.
        /// </summary>
        private Task<bool> WaitForExitAsync(Process process, int timeoutMs)
        {
            return Task.Run(() => process.WaitForExit(timeoutMs));
        }
    }
}
