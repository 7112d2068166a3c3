/*
 * Holds an integer target index and a text value in public fields and formats both into one
 * bracketed line for display or logging.
 */
namespace Assets.Scripts.Graph
{
    public class GasMixGraphOverlayDO
    {
        public int targetIndex;
        public string gasMix;

        public GasMixGraphOverlayDO(int _targetIndex, string _gasMix)
        {
            targetIndex = _targetIndex;
            gasMix = _gasMix;
        }

        public override string ToString()
        {
            return "[TargetIndex: " + targetIndex + "][Gas Mix: " + gasMix + "]";
        }
    }
}
