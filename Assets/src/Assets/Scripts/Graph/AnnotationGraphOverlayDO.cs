/*
 * Pairs an integer target index with a text value as public, writable fields; ToString prints
 * both, e.g. index 2 and text "X" give [TargetIndex: 2][Gas Mix: X].
 */
namespace Assets.Scripts.Graph
{
    public class AnnotationGraphOverlayDO
    {
        public int targetIndex;
        public string gasMix;

        public AnnotationGraphOverlayDO(int _targetIndex, string _gasMix)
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
