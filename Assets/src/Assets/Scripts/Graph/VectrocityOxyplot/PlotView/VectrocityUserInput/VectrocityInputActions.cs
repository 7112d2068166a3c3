/*
 * User commands for the plot view: reset, zoom in and out, and four pan directions.
 */
namespace Assets.Scripts.Graph.VectrocityOxyplot.PlotView.VectrocityUserInput
{
  public enum VectrocityInputActions
  {
    Reset,
    ZoomIn,
    ZoomOut,
    MoveUp,
    MoveRight,
    MoveDown,
    MoveLeft
  }
}
