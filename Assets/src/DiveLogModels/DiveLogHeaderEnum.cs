/*
 * Maps each DecoModel number to a named member; explicit values keep stored numbers fixed if
 * members are reordered.
 */
namespace DiveLogModels
{
    public static class DiveLogHeaderEnum
    {
        /// <summary>
        /// Values of DiveLogHeader.DecoModel.
        /// </summary>
        public enum DecoModelEnum
        {
            GradientFactors = 0,
            Vpmb = 1,
            VpmbGfs = 2,
            DCIEM = 3
        }
    }
}
