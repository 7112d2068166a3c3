/*
 * Global unlock code flag, true by default, reset on profile switches.
 */
namespace QuabeRix.Modules.DiveComputer {
    public static class DiveComputerModuleContext {

        public static bool UnlockCodeFeatureEnabled = true;

    }
}
