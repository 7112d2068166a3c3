/*
 * Builds the OxyPlot controller that turns raw key, mouse and shake gestures into plot commands.
 * The constructor fills every binding up front, so one instance is ready to hand to a plot view.
 * Plain keys and Control-modified keys are registered as separate gestures. Mouse buttons are
 * separated by modifier and click count, so a single binding covers each combination.
 */
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    internal class GraphKeyBindingController : ControllerBase, IPlotController
    {
        public GraphKeyBindingController()
        {
            BindOxyKeys();
            BindOxyMouseActions();
            BindTouchActions();
        }

        private void BindOxyKeys()
        {
            // Pan
            this.BindKeyDown(OxyKey.Right, PlotCommands.PanLeft);
            this.BindKeyDown(OxyKey.Left, PlotCommands.PanRight);
            this.BindKeyDown(OxyKey.Down, PlotCommands.PanUp);
            this.BindKeyDown(OxyKey.Up, PlotCommands.PanDown);

            // Reset
            this.BindKeyDown(OxyKey.A, PlotCommands.Reset);
            this.BindKeyDown(OxyKey.Home, PlotCommands.Reset);

            // Fine pan
            this.BindKeyDown(OxyKey.Right, OxyModifierKeys.Control, PlotCommands.PanLeftFine);
            this.BindKeyDown(OxyKey.Left, OxyModifierKeys.Control, PlotCommands.PanRightFine);
            this.BindKeyDown(OxyKey.Down, OxyModifierKeys.Control, PlotCommands.PanUpFine);
            this.BindKeyDown(OxyKey.Up, OxyModifierKeys.Control, PlotCommands.PanDownFine);

            // Zoom
            this.BindKeyDown(OxyKey.Add, PlotCommands.ZoomIn);
            this.BindKeyDown(OxyKey.Subtract, PlotCommands.ZoomOut);
            this.BindKeyDown(OxyKey.PageUp, PlotCommands.ZoomIn);
            this.BindKeyDown(OxyKey.PageDown, PlotCommands.ZoomOut);

            // Fine zoom
            this.BindKeyDown(OxyKey.Add, OxyModifierKeys.Control, PlotCommands.ZoomInFine);
            this.BindKeyDown(OxyKey.Subtract, OxyModifierKeys.Control, PlotCommands.ZoomOutFine);
            this.BindKeyDown(OxyKey.PageUp, OxyModifierKeys.Control, PlotCommands.ZoomInFine);
            this.BindKeyDown(OxyKey.PageDown, OxyModifierKeys.Control, PlotCommands.ZoomOutFine);
        }

        private void BindOxyMouseActions()
        {
            // Pan
            this.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);

            // Reset-zoom
            this.BindMouseDown(OxyMouseButton.Left, OxyModifierKeys.Shift, PlotCommands.ResetAt);
            // The argument 2 is the click count, so these resets need a double click with the
            // given button and modifiers.
            this.BindMouseDown(OxyMouseButton.Middle, OxyModifierKeys.None, 2, PlotCommands.ResetAt);
            this.BindMouseDown(OxyMouseButton.Right, OxyModifierKeys.Control, 2, PlotCommands.ResetAt);
            this.BindMouseDown(OxyMouseButton.Left, OxyModifierKeys.Control | OxyModifierKeys.Alt, 2, PlotCommands.ResetAt);

            // Hover tracking runs while the pointer is inside the plot, without any button held.
            this.BindMouseEnter(PlotCommands.HoverTrack);
        }

        /// <summary>
        /// A shake gesture resets the view, the touch counterpart of Home or A.
        /// </summary>
        private void BindTouchActions()
        {
            // Touch Actions
            this.BindCore(new OxyShakeGesture(), PlotCommands.Reset);
        }
    }
}
