using DalbeRio.Classes.Design;

namespace DalbeRio.Classes.Utils {

    /// <summary>
    /// Zeigt den Zustand von Keymap bzw. Charakteren als Text und Farbe einer Status-Pille an.
    /// </summary>
    public static class LabelStatusHelper {
        public static void ApplyStatus(StatusPill pill, GameDataStatus status) {
            (pill.Text, pill.ForeColor) = status switch {
                GameDataStatus.Saved => (Loc.Get("Status.Gesichert"), Theme.Ok),
                GameDataStatus.Found => (Loc.Get("Status.Gefunden"), Theme.Warn),
                _                    => (Loc.Get("Status.NichtGefunden"), Theme.Danger),
            };
        }
    }
}
