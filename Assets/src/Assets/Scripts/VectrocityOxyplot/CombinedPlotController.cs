/*
 * Binds mouse, keyboard and gesture input to OxyPlot commands for a plot that is reset, panned,
 * zoomed and tracked. The constructor registers every binding once; the base controller then
 * dispatches matching input to the bound command.
 */
using OxyPlot;
using OxyPlot.Series;

namespace Assets.Scripts.VectrocityOxyplot
{
    public class CombinedPlotController : ControllerBase, IPlotController
    {
        public CombinedPlotController()
        {
            // Double-clicks (click count 2) reset the axes at the cursor: the middle button alone,
            // the right button with Ctrl, or the left button with Ctrl and Alt.
            this.BindMouseDown(OxyMouseButton.Middle, OxyModifierKeys.None, 2, PlotCommands.ResetAt);
            this.BindMouseDown(OxyMouseButton.Right, OxyModifierKeys.Control, 2, PlotCommands.ResetAt);
            this.BindMouseDown(OxyMouseButton.Left, OxyModifierKeys.Control | OxyModifierKeys.Alt, 2, PlotCommands.ResetAt);


            // A, Home or a shake gesture reset all axes.
            this.BindKeyDown(OxyKey.A, PlotCommands.Reset);
            this.BindKeyDown(OxyKey.Home, PlotCommands.Reset);
            this.BindCore(new OxyShakeGesture(), PlotCommands.Reset);

            // Pan
            this.BindMouseDown(OxyMouseButton.Right, PlotCommands.PanAt);
            // Dragging with either the left or the right button pans.
            this.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);
            // Each arrow key is bound to the opposite-named pan command; for example, Right runs
            // PanLeft and Up runs PanDown.
            this.BindKeyDown(OxyKey.Right, PlotCommands.PanLeft);
            this.BindKeyDown(OxyKey.Left, PlotCommands.PanRight);
            this.BindKeyDown(OxyKey.Down, PlotCommands.PanUp);
            this.BindKeyDown(OxyKey.Up, PlotCommands.PanDown);
            // With Ctrl held, the same arrow mapping uses the fine pan commands.
            this.BindKeyDown(OxyKey.Right, OxyModifierKeys.Control, PlotCommands.PanLeftFine);
            this.BindKeyDown(OxyKey.Left, OxyModifierKeys.Control, PlotCommands.PanRightFine);
            this.BindKeyDown(OxyKey.Down, OxyModifierKeys.Control, PlotCommands.PanUpFine);
            this.BindKeyDown(OxyKey.Up, OxyModifierKeys.Control, PlotCommands.PanDownFine);

            // Zoom
            this.BindMouseWheel(PlotCommands.ZoomWheel);
            // Tracking starts on mouse enter, so the tracker follows the pointer without a button
            // held.
            this.BindMouseEnter(PlotCommands.HoverTrack);

            // +, -, PageUp and PageDown zoom; with Ctrl, the same keys zoom in finer steps.
            this.BindKeyDown(OxyKey.Add, PlotCommands.ZoomIn);
            this.BindKeyDown(OxyKey.Subtract, PlotCommands.ZoomOut);
            this.BindKeyDown(OxyKey.PageUp, PlotCommands.ZoomIn);
            this.BindKeyDown(OxyKey.PageDown, PlotCommands.ZoomOut);
            this.BindKeyDown(OxyKey.Add, OxyModifierKeys.Control, PlotCommands.ZoomInFine);
            this.BindKeyDown(OxyKey.Subtract, OxyModifierKeys.Control, PlotCommands.ZoomOutFine);
            this.BindKeyDown(OxyKey.PageUp, OxyModifierKeys.Control, PlotCommands.ZoomInFine);
            this.BindKeyDown(OxyKey.PageDown, OxyModifierKeys.Control, PlotCommands.ZoomOutFine);
        }
    }
}
