/*
 * Hosts an OxyPlot PlotModel inside a Unity UI rectangle. It draws the model through a
 * Vectrosity-backed render context and turns Unity keyboard, mouse and touch input into OxyPlot
 * controller events. Each frame, Update invalidates the plot when the anchor rectangle's
 * whole-pixel size changes. While input is enabled and the configured selectable has focus, Update
 * also polls input and forwards it to ActualController. LateUpdate then calls DoRender, which
 * redraws only if InvalidatePlot or SetModel has raised the invalidation flag since the last draw.
 * ShowTracker builds a rich-text tooltip with the hover time, localized per-series values and
 * nearby line annotations.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Graph.OxyPlotVectorcityRenderContext;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.Utility;
using I2.Loc;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.VectrocityOxyplot
{
    public class VectrocityPlotView : MonoBehaviour, IPlotView
    {
        #region Constants

        /// <summary>
        /// Stroke-thickness threshold for the tooltip: a series whose stroke is thicker than this
        /// is listed in bold with a white title. For example, a thickness of 5 is bold, while
        /// exactly 4 is not.
        /// </summary>
        private static int DEFAULT_LINE_THICKNESS = 4;

        /// <summary>
        /// Unity rich-text wrapper where {0} is a colour and {1} the text, so formatting with
        /// "#00FFFF" and "m" yields "&lt;color=#00FFFF&gt;m&lt;/color&gt;".
        /// </summary>
        private const string FORMAT_STRING_COLOUR = "<color={0}>{1}</color>";

        #endregion

        #region Public Fields

        /// <summary>
        /// Scene references used by this view: camera, canvas, mask, anchor and the cursor and
        /// tooltip prefabs. They serve rendering, screen-to-plot coordinate conversion and
        /// placement of the cursor and tooltip.
        /// </summary>
        public VectrosityReferencePackage VectrosityReferencePackage;
        /// <summary>
        /// Its rect also gives the render width and height, the ClientArea and the area used for
        /// mouse enter and leave tests.
        /// </summary>
        public RectTransform anchorRectTransform;// This is the "anchor" rect transform used to determine the size of the control.
        /// <summary>
        /// When assigned, input is polled only while the EventSystem's selected object is this
        /// selectable's GameObject; left null, input is polled whenever InputEnabled is true.
        /// </summary>
        public Selectable InputHandlingSelectable = null;

        #endregion

        #region Private Fields

        /// <summary>
        /// Pointer position from the previous mouse frame, compared with the current one to detect
        /// enter, leave and movement.
        /// </summary>
        private Vector3 _oldMousePosition = new Vector3(0, 0, 0);

        /// <summary>
        /// Touches seen in the previous touch frame, sorted by fingerId. An empty array means no
        /// finger was down, which drives the start, complete and delta choice in HandleTouch.
        /// </summary>
        private Touch[] _oldTouches = new Touch[0];

        /// <summary>
        /// Last whole-pixel size of the anchor rect, compared each frame by DimensionsChanged.
        /// </summary>
        private Vector2 _dimensions = new Vector2(0, 0);

        /// <summary>
        /// Off by default; EnableInput switches it, and while false Update performs no input
        /// polling at all.
        /// </summary>
        private bool InputEnabled = false;

        /// <summary>
        /// Maps raw series titles, and line-annotation axis titles, to I2 localization term keys.
        /// Matching is exact and case-sensitive, so "Circuit Mode" and "depth" must appear exactly
        /// as the series names them. In ShowTracker, an unmapped title is logged and shown
        /// untranslated.
        /// </summary>
        private readonly Dictionary<string, string> _techNameToLocalizationDictionary = new Dictionary<string, string>
        {
            { "time [h:m:s]", "common/time" },
            { "depth", "dive_computer/depth" },
            { "deco", "dive_computer/deco" },
            { "ascent", "dive_computer/ascent" },
            { "battery", "dive_details/battery" },
            { "cns", "dive_computer/cns" },
            { "co2", "dive_list/co2" },
            { "gas_density", "dive_details/gas_density" },
            { "gases", "layout/gases_label" },
            { "gf99", "dive_details/gf99" },
            { "o2_sensor", "dive_details/o2_sensor" },
            { "pressure", "dive_details/pressure" },
            { "sac", "dive_computer/sac" },
            { "temperature", "dive_computer/temperature" },
            { "ppo2", "ppO2" },
            { "pphe", "ppHe" },
            { "ppn2", "ppN2" },
            { "gas_switch", "dive_details/gas_switch" },
            { "Circuit Mode", "dive_details/circuit_mode" },
            { "O2 mv 1", "dive_details/o2_mv_1" },
            { "O2 mv 2", "dive_details/o2_mv_2" },
            { "O2 mv 3", "dive_details/o2_mv_3" }
        };

        #endregion

        #region Constructors

        /// <summary>
        /// Unity creates MonoBehaviour instances itself; setup work lives in Start rather than
        /// here.
        /// </summary>
        public VectrocityPlotView()
        {
        }

        #endregion

        #region MonoBehaviour

        #region Start, Update, FixedUpdate, LateUpdate

        public void Start()
        {
            // The render context exists only from here on, so DoRender depends on Start having
            // run.
            renderContext = new VectrocityRenderContext();
            renderContext.Initialize(VectrosityReferencePackage);

            // Stops Unity from also reporting touches as mouse input, so a touch reaches only
            // HandleTouch and is not handled a second time by HandleMouse.
            Input.simulateMouseWithTouches = false;
        }

        /// <summary>
        /// Feeds the controller a synthetic mouse-enter at the current pointer position, so it
        /// reacts as if the pointer had just arrived. It then requests a redraw without a data
        /// update.
        /// </summary>
        public void RefreshTracker()
        {
            OxyMouseEventArgs args = new OxyMouseEventArgs
            {
                Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera)
            };
            ActualController.HandleMouseEnter(this, args);
            InvalidatePlot(false);
        }

        public void Update()
        {
            // This check must run before the new size is stored below; stored first, the
            // comparison would always find equal sizes.
            if (DimensionsChanged)
            {
                InvalidatePlot();
            }

            // Truncating to int means sub-pixel layout jitter such as 300.2 to 300.8 does not
            // trigger a redraw.
            _dimensions.x = (int)anchorRectTransform.rect.width;
            _dimensions.y = (int)anchorRectTransform.rect.height;

            if (InputEnabled && IsSelected())
            {
                DoInputHandling();
            }
        }

        public void LateUpdate()
        {
            // LateUpdate runs after every Update, so invalidations made by this frame's input
            // handling are drawn in the same frame.
            if (isActiveAndEnabled) { DoRender(); }
        }
        #endregion

        public void OnEnable()
        {
            // Rendering is skipped while the component is disabled, so a redraw with a data update
            // is queued for when it becomes active again.
            InvalidatePlot();
        }

        /// <summary>
        /// Compares truncated widths and heights. A width going from 300.9 to 301.1 counts as a
        /// change, but 300.1 to 300.9 does not.
        /// </summary>
        private bool DimensionsChanged
        {
            get
            {
                return ((int)_dimensions.x != (int)anchorRectTransform.rect.width ||
                        (int)_dimensions.y != (int)anchorRectTransform.rect.height);
            }
        }

        /// <summary>
        /// Returns true when no selectable is configured or no EventSystem exists, so input is then
        /// always handled.
        /// </summary>
        private bool IsSelected()
        {
            if (InputHandlingSelectable == null) return true;
            if (EventSystem.current == null) return true;
            return EventSystem.current.currentSelectedGameObject == this.InputHandlingSelectable.gameObject;
        }

        /// <summary>
        /// Gives the model a decorator factory that wraps each render context in a
        /// UnityRenderingDecorator, built from the anchor height and the mask height. It then
        /// assigns the model and queues a redraw. newModel must not be null, because the first line
        /// dereferences it.
        /// </summary>
        public void SetModel(PlotModel newModel)
        {
            newModel.RenderingDecorator = rc2 => new UnityRenderingDecorator(
                rc2,
                VectrosityReferencePackage.anchorRectTransform.rect.height,
                VectrosityReferencePackage.Mask.GetComponent<Mask>().rectTransform.rect.height);
            Model = newModel;
            setUpClippingRect = true;
            // When the same model instance is set again, the Model setter does nothing, so this
            // line still forces the next DoRender to draw.
            isModelInvalidated = true;
        }

        #endregion

        #region Event Handling
        #region Input Handling - Touch
        #endregion

        /// <summary>
        /// Modifier keys are read once and shared by every event raised this frame. Keys are always
        /// handled; then either the touch path or the mouse path runs, never both in one frame.
        /// </summary>
        public void DoInputHandling()
        {
            OxyModifierKeys modifierKeys = GetModifierKeys();

            HandleKeypresses(modifierKeys);
            // The test on _oldTouches sends the frame in which the last finger lifts to
            // HandleTouch, so the touch can be completed there.
            if (Input.touches.Length != 0 || _oldTouches.Length != 0)
            {
                HandleTouch(modifierKeys);
            }
            else
            {
                HandleMouse(modifierKeys);
            }
        }

        /// <summary>
        /// Acts on the pair (previous touch count, current touch count): lift-off completes the
        /// gesture and first contact starts it. Two or more fingers in both frames pinch and pan,
        /// and a single finger moves the tracker. A change from one finger to several becomes a
        /// point-set delta.
        /// </summary>
        private void HandleTouch(OxyModifierKeys modifierKeys)
        {
            // Sorting by fingerId keeps indexes 0 and 1 matched to the same fingers as the
            // previous frame's array while those fingers stay down.
            var touches = Input.touches.OrderBy(x => x.fingerId).ToArray();

            if (_oldTouches.Length == 0 && touches.Length == 0)
            {
                //NOTE: Purposely doing nothing here!
            }
            else if (_oldTouches.Length != 0 && touches.Length == 0)
            {
                // All fingers lifted: the gesture is completed, and storing the empty array
                // returns the next frame to the mouse path.
                ActualController.HandleTouchCompleted(this, new OxyTouchEventArgs());

                _oldTouches = touches;
            }
            else if (_oldTouches.Length == 0 && touches.Length != 0)
            {
                // First contact: the current points are sent as the new set and an empty array as
                // the previous set.
                ActualController.HandleTouchStarted(this, new OxyTouchEventArgs(touches.Select(x => x.position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.VectorCanvas.worldCamera)).ToArray(), new ScreenPoint[0]));

                _oldTouches = touches;
            }
            else if (_oldTouches.Length > 1 && touches.Length > 1)
            {
                // Pan amount is the movement of the first finger since last frame, converted into
                // plot screen coordinates.
                ScreenVector deltaTranslation =
                    touches[0].position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.VectorCanvas.worldCamera) -
                    _oldTouches[0].position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.VectorCanvas.worldCamera);
                ScreenVector deltaScale = new ScreenVector(1, 1);

                // Pinch zoom is the ratio of finger spreads. A spread of 200 px now against 100 px
                // before gives 2.0, and 30 against 100 gives 0.3.
                var distance = (touches[1].position - touches[0].position).magnitude;
                var oldDistance = (_oldTouches[1].position - _oldTouches[0].position).magnitude;
                float scale = distance / oldDistance;

                // Clamping keeps each frame's zoom between half and double. The 0.3 above becomes
                // 0.5, and a zero previous spread with a positive current one gives infinity,
                // which becomes 2.0.
                if (scale < 0.5f) { scale = 0.5f; }
                if (scale > 2.0f) { scale = 2.0f; }

                deltaScale = new ScreenVector(scale, scale);

                ActualController.HandleTouchDelta(this, new OxyTouchEventArgs()
                {
                    Position = touches[0].position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.VectorCanvas.worldCamera),
                    ModifierKeys = modifierKeys,
                    DeltaTranslation = deltaTranslation,
                    DeltaScale = deltaScale,
                });

                _oldTouches = touches;
            }
            else if (touches.Length == 1)
            {
                // With one finger down and a previous touch recorded, the finger moves the tracker
                // like a mouse. _oldTouches is not updated here, so it keeps the array stored when
                // contact began.
                var args = new OxyMouseEventArgs()
                {
                    Position = Input.touches[0].position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera),
                    ModifierKeys = modifierKeys,
                };
                ActualController.HandleMouseMove(this, args);
            }
            else
            {
                // Only one case reaches this branch: one finger in the previous frame and two or
                // more now. Both point sets are passed so the controller can work out the change.
                ActualController.HandleTouchDelta(this, new OxyTouchEventArgs(
                    touches.Select(x => x.position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.VectorCanvas.worldCamera)).ToArray(),
                    _oldTouches.Select(x => x.position.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.VectorCanvas.worldCamera)).ToArray()));
                _oldTouches = touches;
            }
        }

        #region Input Handling - Mouse
        /// <summary>
        /// Enter and leave come from comparing whether the current and the previous pointer
        /// positions fall inside the anchor rect. Button, move and wheel events follow, and the
        /// position is stored last for the next frame.
        /// </summary>
        private void HandleMouse(OxyModifierKeys modifierKeys)
        {
            bool CONTAINS_MOUSE = RectTransformUtility.RectangleContainsScreenPoint(anchorRectTransform, Input.mousePosition, VectrosityReferencePackage.ScreenSpaceCamera);
            bool CONTAINED_MOUSE = RectTransformUtility.RectangleContainsScreenPoint(anchorRectTransform, _oldMousePosition, VectrosityReferencePackage.ScreenSpaceCamera);

            bool CHANGED_POSITION = (Input.mousePosition != _oldMousePosition);

            #region (Mouse Enter, Leave, Down, Up) and Move
            // Raised only on the frame the pointer crosses into the rect, not while it stays
            // inside.
            if (CONTAINS_MOUSE && !CONTAINED_MOUSE)
            {
                var args = new OxyMouseEventArgs() { ModifierKeys = modifierKeys, Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera) };
                ActualController.HandleMouseEnter(this, args);
            }
            // Leave is raised only when the pointer was inside last frame and is outside now.
            if (!CONTAINS_MOUSE)
            {
                if (CONTAINED_MOUSE)
                {
                    var args = new OxyMouseEventArgs() { ModifierKeys = modifierKeys, Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera) };
                    ActualController.HandleMouseLeave(this, args);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                // ClickCount is always 1, so double clicks are never reported to the controller.
                OxyMouseDownEventArgs args = new OxyMouseDownEventArgs() { ChangedButton = OxyMouseButton.Left, ClickCount = 1, Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera), ModifierKeys = modifierKeys };
                ActualController.HandleMouseDown(this, args);
            }

            // A release of any of the three buttons produces one generic mouse-up, since these
            // arguments carry no button. The release is handled before the right and middle
            // presses below.
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
            {
                var args = new OxyMouseEventArgs() { Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera), ModifierKeys = modifierKeys };
                ActualController.HandleMouseUp(this, args);
            }

            if (Input.GetMouseButtonDown(1))
            {
                OxyMouseDownEventArgs args = new OxyMouseDownEventArgs() { ChangedButton = OxyMouseButton.Right, ClickCount = 1, Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera), ModifierKeys = modifierKeys }; ActualController.HandleMouseDown(this, args);
            }

            if (Input.GetMouseButtonDown(2))
            {
                OxyMouseDownEventArgs args = new OxyMouseDownEventArgs() { ChangedButton = OxyMouseButton.Middle, ClickCount = 1, Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera), ModifierKeys = modifierKeys };
                ActualController.HandleMouseDown(this, args);
            }

            // Movement outside the rect is not forwarded, and a pointer standing still raises no
            // move.
            if (CONTAINS_MOUSE && CHANGED_POSITION)
            {
                var args = new OxyMouseEventArgs() { Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera), ModifierKeys = modifierKeys };

                ActualController.HandleMouseMove(this, args);
            }
            #endregion

            #region Mouse Wheel
            // The scroll axis is scaled by 100 and must exceed 0.9 in magnitude. An axis of 0.1
            // sends Delta 10, an axis of -0.15 sends -15 after truncation, and 0.005 is ignored.
            if (Math.Abs(Input.GetAxis("Mouse ScrollWheel") * 100) > 0.9)
            {
                var args = new OxyMouseWheelEventArgs() { Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera), Delta = (int)(Input.GetAxis("Mouse ScrollWheel") * 100), ModifierKeys = modifierKeys };
                ActualController.HandleMouseWheel(this, args);
            }
            #endregion

            // Stored after every check so that next frame's enter, leave and move tests compare
            // against this frame's position.
            _oldMousePosition = Input.mousePosition;
        }
        #endregion

        #region Input Handling - Keypresses
        /// <summary>
        /// Arrow and page keys use GetKey, so they repeat every frame while held. A, C, R and Home
        /// use GetKeyDown and fire once per press. The keypad plus and minus keys repeat while
        /// held, but the main-row keys fire once per press.
        /// </summary>
        private void HandleKeypresses(OxyModifierKeys modifierKeys)
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Left, ModifierKeys = modifierKeys });
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Right, ModifierKeys = modifierKeys });
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Up, ModifierKeys = modifierKeys });
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Down, ModifierKeys = modifierKeys });
            }
            if (Input.GetKey(KeyCode.PageDown))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.PageDown, ModifierKeys = modifierKeys });
            }
            if (Input.GetKey(KeyCode.PageUp))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.PageUp, ModifierKeys = modifierKeys });
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.A, ModifierKeys = modifierKeys });
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.C, ModifierKeys = modifierKeys });
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.R, ModifierKeys = modifierKeys });
            }
            if (Input.GetKeyDown(KeyCode.Home))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Home, ModifierKeys = modifierKeys });
            }

            // this provides Keypad Plus and Minus, as well as "normal" Plus and Minus to work for zoom functionality
            if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Add, ModifierKeys = modifierKeys });
            }

            if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus))
            {
                ActualController.HandleKeyDown(this, new OxyKeyEventArgs() { Key = OxyKey.Subtract, ModifierKeys = modifierKeys });
            }
        }

        /// <summary>
        /// ORs the flags together, so holding left Shift and right Control yields Control|Shift.
        /// Command and Windows keys both map to the Windows flag.
        /// </summary>
        private static OxyModifierKeys GetModifierKeys()
        {
            OxyModifierKeys modifierKeys = OxyModifierKeys.None;

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                modifierKeys |= OxyModifierKeys.Control;
            }

            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                modifierKeys |= OxyModifierKeys.Alt;
            }

            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                modifierKeys |= OxyModifierKeys.Shift;
            }

            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftWindows) || Input.GetKey(KeyCode.RightWindows))
            {
                modifierKeys |= OxyModifierKeys.Windows;
            }

            return modifierKeys;
        }
        #endregion

        #endregion

        #region Public Properties

        #region IPlotView

        /// <summary>
        /// Assigning a different instance detaches the old model and attaches the new one through
        /// OnModelChanged; assigning the same reference does nothing.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [Category("OxyPlot")]
        public PlotModel Model
        {
            get { return this.model; }
            set
            {
                if (this.model != value)
                {
                    this.model = value;
                    this.OnModelChanged();
                }
            }
        }

        /// <summary>
        /// Explicit interface members that simply forward to Model and ActualController.
        /// </summary>
        Model IView.ActualModel => Model;

        public PlotModel ActualModel => Model;

        IController IView.ActualController => ActualController;

        /// <summary>
        /// Built from the anchor rect in its local coordinates, with yMax as the top. A 400x300
        /// rect with a centred pivot gives left -200, top 150, width 400 and height 300.
        /// </summary>
        public OxyRect ClientArea
        {
            get
            {
                return new OxyRect(anchorRectTransform.rect.xMin, anchorRectTransform.rect.yMax, anchorRectTransform.rect.width, anchorRectTransform.rect.height);
            }
        }
        #endregion

        [Browsable(false)]
        [DefaultValue(null)]
        [Category("OxyPlot")]
        public IPlotController Controller { get; set; }

        /// <summary>
        /// Uses the assigned Controller when present. Otherwise it creates a CombinedPlotController
        /// on first access and reuses it for later calls.
        /// </summary>
        public IPlotController ActualController => this.Controller ?? this.defaultController ?? (this.defaultController = new CombinedPlotController());
        #endregion

        #region Private Fields

        /// <summary>
        /// Guards isModelInvalidated and updateDataFlag, which InvalidatePlot sets and DoRender
        /// reads and clears.
        /// </summary>
        private readonly object invalidateLock = new object();
        /// <summary>
        /// Guards the detach and attach sequence in OnModelChanged.
        /// </summary>
        private readonly object modelLock = new object();
        private readonly object renderingLock = new object();

        /// <summary>
        /// Null until Start runs; InvalidatePlot checks for null before clearing it.
        /// </summary>
        private VectrocityRenderContext renderContext;

        /// <summary>
        /// The model this view is currently attached to, so OnModelChanged can detach it before
        /// attaching a replacement.
        /// </summary>
        [NonSerialized]
        private PlotModel currentModel;

        /// <summary>
        /// Raised by InvalidatePlot and SetModel and cleared by DoRender; while it is false,
        /// LateUpdate draws nothing.
        /// </summary>
        private bool isModelInvalidated;
        /// <summary>
        /// Starts true so the first render recalculates data. Requests are ORed together, so
        /// InvalidatePlot(true) followed by InvalidatePlot(false) before a render still updates
        /// data.
        /// </summary>
        private bool updateDataFlag = true;
        
        private PlotModel model;
        private IPlotController defaultController;
        private const string OxyPlotCategory = "OxyPlot";
        
        /// <summary>
        /// Tooltip instance, created on the first ShowTracker call and reused and toggled after
        /// that.
        /// </summary>
        [NonSerialized]
        private GameObject trackerLabel;

        private Rect zoomRectangle = Rect.zero;

        // inputhandling
        [NonSerialized]
        private GameObject cursorGameObject;

        #endregion
        
        #region Public Methods
        #region DoRender, InvalidatePlot

        private bool setUpClippingRect = false;

        /// <summary>
        /// Redraws only when invalidated. Exceptions are logged with a stack trace and not
        /// rethrown, so LateUpdate keeps calling this method on later frames.
        /// </summary>
        public void DoRender()
        {
            try
            {
                lock (invalidateLock)
                {
                    if (!isModelInvalidated) return;

                    // Cleared before drawing, so a render that throws is not retried every frame;
                    // it runs again only after the next invalidation.
                    isModelInvalidated = false;
                    if (model == null) return;

                    UpdateOxyPlotRender();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.StackTrace t = new StackTrace(e);
                LogManager.Trace($"VectrocityPlotView.DoRender: {e}\n{t}", LogManager.LOGLEVEL.ERROR);
            }
        }

        /// <summary>
        /// Updates the model (recalculating data when requested) and renders it into the context at
        /// the anchor rect's size. The context then transforms and draws its batches, the mask is
        /// refreshed, and any error the context reported is logged.
        /// </summary>
        private void UpdateOxyPlotRender()
        {
            ((IPlotModel)model).Update(updateDataFlag);
            ((IPlotModel)model).Render(renderContext, anchorRectTransform.rect.width, anchorRectTransform.rect.height);
            renderContext.UpdateBatchTransforms();
            renderContext.DrawBatches();
            // Later redraws, such as the one from RefreshTracker, reuse the current data until
            // InvalidatePlot(true) is called.
            updateDataFlag = false;

            ResetMaskRender();

            if (!string.IsNullOrEmpty(renderContext.Error))
            {
                LogManager.Trace(renderContext.Error, LogManager.LOGLEVEL.ERROR);
            }

        }

        /// <summary>
        /// Resets the mask rendering data.  
        /// Needed to be used sparingly since it "causes" Unity to re-render the items on the canvas.
        /// </summary>
        private void ResetMaskRender()
        {
            // Disabling and then re-enabling within one call leaves the mask on but makes Unity
            // rebuild the masked content.
            VectrosityReferencePackage.Mask.GetComponent<Mask>().enabled = false;
            VectrosityReferencePackage.Mask.GetComponent<Mask>().enabled = true;
        }


        /// <summary>
        /// Only deactivates the tooltip; it is kept for reuse by ShowTracker.
        /// </summary>
        public void HideTracker()
        {
            if (trackerLabel != null) { trackerLabel.SetActive(false); }
        }

        /// <summary>
        /// Clears the render context at once and marks the plot for redraw; the drawing itself
        /// happens in the next LateUpdate. The default of true requests a data update.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            lock (invalidateLock)
            {
                if (renderContext != null)
                {
                    renderContext.Clear();
                }

                this.isModelInvalidated = true;
                // ORed rather than assigned, so an earlier pending data update is not lost by a
                // later call with false.
                this.updateDataFlag |= updateData;
            }
        }

        #endregion

        #region inputHandling
        /// <summary>
        /// Creates the cursor prefab under the mask on first use, keeping its world position. It
        /// then places the cursor at the pointer by projecting the screen point onto the mask plane
        /// and converting it into the parent's local space.
        /// </summary>
        private void UpdateCursor()
        {
            RectTransform maskTransform = VectrosityReferencePackage.Mask.GetComponent<RectTransform>();

            if (cursorGameObject == null)
            {
                cursorGameObject = Instantiate(VectrosityReferencePackage.CursorPrefab);
                cursorGameObject.transform.SetParent(maskTransform, true);
            }

            RectTransform cursorTransform = cursorGameObject.GetComponent<RectTransform>();

            // translate screenpoint to local position
            // this works on any UI object
            Vector3 worldPoint;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(maskTransform, new Vector2(Input.mousePosition.x, Input.mousePosition.y), VectrosityReferencePackage.ScreenSpaceCamera, out worldPoint);
            cursorGameObject.transform.localPosition = cursorGameObject.transform.parent.InverseTransformPoint(worldPoint);
        }
        #endregion

        /// <summary>
        /// Hashed lookup for the "type of Series" to a Selector to get the proper series colour string.
        /// </summary>
        private static readonly Dictionary<Func<Series, bool>, Func<Series, object>> _seriesColourMapReference =
            new Dictionary<Func<Series, bool>, Func<Series, object>>
            {
                {series => series is LineSeries, series => OxyColourToHex(((LineSeries) series).Color)},
                {series => series is AreaSeries, series => OxyColourToHex(((AreaSeries) series).Color)},
                {series => series is LinearBarSeries, series => OxyColourToHex(((LinearBarSeries)series).FillColor)},
                {series => true, series => ""}
            };

        /// <summary>
        /// Returns the selector result of the first entry, in the dictionary's enumeration order,
        /// whose predicate accepts the series. Subclasses match through "is", and the always-true
        /// entry gives an empty colour to any other series type.
        /// </summary>
        private static string GetSeriesColourString(Series series)
        {
            return GetSeriesValue<string>(_seriesColourMapReference, series);
        }

        /// <summary>
        /// Hashed lookup for the "type of Series" to a Selector to get the thickness of the Series stroke.
        /// </summary>
        private static readonly Dictionary<Func<Series, bool>, Func<Series, object>> _seriesStrokeThicknessReference =
            new Dictionary<Func<Series, bool>, Func<Series, object>>
            {
                {series => series is LineSeries, series => ((LineSeries) series).StrokeThickness},
                {series => series is AreaSeries, series => ((AreaSeries) series).StrokeThickness},
                {series => series is LinearBarSeries, series => ((LinearBarSeries)series).StrokeThickness},
                {series => true, series => 0d }
            };

        /// <summary>
        /// Each selector must return a boxed value of exactly type double, because GetSeriesValue
        /// unboxes with a direct cast; that is why the fallback is 0d and not 0.
        /// </summary>
        private static double GetSeriesStrokeThickness(Series series)
        {
            return GetSeriesValue<double>(_seriesStrokeThicknessReference, series);
        }

        /// <summary>
        /// Returns on the first matching entry. The final return is reached only for a map without
        /// a catch-all entry; there val is null, which throws when T is a value type such as
        /// double.
        /// </summary>
        private static T GetSeriesValue<T>(Dictionary<Func<Series, bool>, Func<Series, object>> map, Series series)
        {
            object val = null;
            foreach (var item in map.Where(item => item.Key(series)))
            {
                val = item.Value(series);
                return (T)val;
            }
            return (T)val;
        }

        /// <summary>
        /// Moves the cursor, then fills the tooltip in three parts: a time line taken from the
        /// "depth" series, one line per visible series at the hovered X, and lines for nearby line
        /// annotations. It then positions the tooltip and shows it only when at least one series
        /// line was produced.
        /// </summary>
        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            //NOTE: The following stubs out Vectrocity's cursor, replacing it with the Unity Editor Prefab
            UpdateCursor();

            // Same hex form as OxyColourToHex, used to colour unit and time abbreviations.
            string hexAqua = "#" + OxyColors.Cyan.R.ToString("X2") + OxyColors.Cyan.G.ToString("X2") + OxyColors.Cyan.B.ToString("X2");

            // Default number format with one decimal, so 23.456 shows as "23.5".
            string digitsFormatString = "0.0";

            if (trackerLabel == null)
            {
                // Parented to the vector canvas with worldPositionStays false, so the prefab keeps
                // its local layout values.
                trackerLabel = Instantiate(VectrosityReferencePackage.TooltipPrefab);
                trackerLabel.transform.SetParent(VectrosityReferencePackage.VectorCanvas.transform, false);
            }
            Text tooltipText = trackerLabel.GetComponentInChildren<Text>();

            RectTransform tooltipRectTransform = trackerLabel.GetComponent<RectTransform>();

            // prepare to tooltip
            string seriesLines = "";
            // Stays empty unless a series titled exactly "depth" yields a nearby point.
            string time = "";
            // analysise data series
            foreach (var series in model.Series)
            {
                var seriesColour = GetSeriesColourString(series);

                // Every series in the model must derive from DataPointSeries, otherwise this cast
                // throws InvalidCastException.
                DataPointSeries dataPointSeries = (DataPointSeries)series;
                // Finds the data point nearest the hover position along X; deco message series use
                // their own lookup on the next lines.
                TrackerHitResult res = dataPointSeries.GetNearestPointToX(0, trackerHitResult.Position);

                DecoMessageAreaSeries decoMessageAreaSeries = series as DecoMessageAreaSeries;
                if (decoMessageAreaSeries != null)
                {
                    res = decoMessageAreaSeries.GetNearestTrackerDataPointToX(0, trackerHitResult.Position);
                }

                // A series with no nearby point contributes nothing, not even its title.
                if (res == null) continue;

                // The time line is built before the visibility check, so a hidden depth series
                // still supplies the time.
                if (series.Title == "depth")
                {
                    float x = (float)res.DataPoint.X;
                    float hours = Mathf.Floor(UnitConverter.SecondsToHours(x));
                    float minutes = Mathf.Floor(UnitConverter.SecondsToMinutes(x - UnitConverter.HoursToSeconds(hours)));
                    float seconds = x - UnitConverter.MinutesToSeconds(minutes) - UnitConverter.HoursToSeconds(hours);

                    string hFormat = ScriptLocalization.dive_computer.hours_abbreviation;
                    string mFormat = ScriptLocalization.dive_computer.minutes_abbreviation;
                    string sFormat = ScriptLocalization.dive_computer.seconds_abbreviation;


                    // Hours appear only when non-zero, and minutes when either hours or minutes
                    // are non-zero; seconds always appear. Each part uses two digits and rounds,
                    // so 0 hours, 5 minutes and 3.6 seconds show as "05" and "04" followed by
                    // their abbreviations.
                    string hString = hours > 0.0f ? hours.ToString("00") + string.Format(FORMAT_STRING_COLOUR, hexAqua, hFormat + " ") : "";
                    string mString = hours > 0.0f || minutes > 0.0f ? minutes.ToString("00") + string.Format(FORMAT_STRING_COLOUR, hexAqua, mFormat + " ") : "";
                    string sString = seconds.ToString("00") + string.Format(FORMAT_STRING_COLOUR, hexAqua, sFormat);
                    string timeString = hString + mString + sString + "\n";
                    time = string.Format(FORMAT_STRING_COLOUR, "#BBBBBB", ScriptLocalization.common.time) + " " + timeString;
                }

                // Hidden series are left out of the tooltip from here on.
                if (series.IsVisible == false) { continue; }

                bool hasStroke = false;
                // Opens a bold tag; every branch below closes it after this series' text.
                if (GetSeriesStrokeThickness(series) > DEFAULT_LINE_THICKNESS)
                {
                    seriesLines += "<b>";
                    hasStroke = true;
                }

                var title = series.Title;

                //NOTE: Some data can have an index tag attached to the end which is most common for things like temperature segments, pressure, etc.  These don't have direct maps in the language source.
                if (title.ToLower().Contains("tank_pressure"))
                {
                    // Uses the first run of digits anywhere in the title, so "tank_pressure_2"
                    // gives 2. A title with no digits gives an empty match, and int.Parse then
                    // throws.
                    int tank_index = int.Parse(Regex.Match(title, @"\d+").Value);
                    title = string.Format(ScriptLocalization.dive_details.f_tank_0, tank_index);
                }
                else if (!_techNameToLocalizationDictionary.ContainsKey(title))
                {
                    //NOTE: In the event the title is not found, we want to log the need to add the title to the localization helper dictionary
                    UnityEngine.Debug.Log($"Add name to _techNameToLocalizationDictionary: [{title}]");
                }
                else
                {
                    title = LocalizationManager.GetTranslation(_techNameToLocalizationDictionary[title], true, 0, true, false, null, null, true);
                }

                // Grey title normally, white for the emphasised thick-stroke series.
                var legendColour = "#BBBBBB";
                if (hasStroke)
                {
                    legendColour = "#FFFFFF";
                }

                // Coloured square in the series colour, followed by the title; the value text is
                // appended by the branch below.
                seriesLines += string.Format(FORMAT_STRING_COLOUR, seriesColour, "■ ") + string.Format(FORMAT_STRING_COLOUR, legendColour, title + ": ");


                // DecoMessageAreaSeries, because of text output
                if (decoMessageAreaSeries != null)
                {
                    string yFormat = string.Format(FORMAT_STRING_COLOUR, hexAqua, dataPointSeries.YAxis.Unit);
                    string minFormat = string.Format(FORMAT_STRING_COLOUR, hexAqua, ScriptLocalization.dive_computer.minutes_abbreviation);
                    // The deco message text nearest to the hover X, with minute values coloured by
                    // minFormat.
                    string text = decoMessageAreaSeries.GetNearestStringToX(0, trackerHitResult.Position, digitsFormatString, minFormat);


                    // The numeric depth of the deco stop with its unit.
                    string yVal = res.DataPoint.Y.ToString(digitsFormatString) + yFormat;

                    // do not show Zero value with unit value next to ndl message
                    if (text.Contains(ScriptLocalization.dive_computer.ndl)) { yVal = ""; }
                    // The ceiling value comes before the message text on the same line.
                    seriesLines += yVal + text + "\n";

                    string ttsText = ScriptLocalization.dive_details.tts;

                    if (hasStroke) { ttsText = UIStandards.ApplyValueColour(ttsText + ":"); }
                    else { ttsText = UIStandards.ApplyTitleColour(ttsText + ":"); }

                    // Time-to-surface text follows its label, then a second label for the value
                    // five minutes later.
                    ttsText += decoMessageAreaSeries.GetNearestTtsStringToX(0, trackerHitResult.Position, digitsFormatString, minFormat);
                    ttsText += " ";

                    string tts5Text = "@+5: ";

                    if (hasStroke) { ttsText += UIStandards.ApplyValueColour(tts5Text); }
                    else { ttsText += UIStandards.ApplyTitleColour(tts5Text); }

                    string ttsAtPlusFiveText = decoMessageAreaSeries.GetNearestTtsAtPlusFiveStringToX(0, trackerHitResult.Position, digitsFormatString, minFormat);

                    // Indented second line for this series, holding the time to surface and the
                    // time to surface at plus five.
                    seriesLines += "    " + ttsText + " " + ttsAtPlusFiveText + "\n";

                    if (hasStroke) { seriesLines += "</b>"; }
                }
                else if (series is AiLineSeries aiLineSeries)
                {
                    // The series builds its own text from the unit string.
                    string yFormat = string.Format(FORMAT_STRING_COLOUR, hexAqua, dataPointSeries.YAxis.Unit);

                    string text = aiLineSeries.GetNearestStringToX(0, trackerHitResult.Position, yFormat);
                    seriesLines += text + "\n";

                    if (hasStroke) { seriesLines += "</b>"; }
                }
                else if (series is FormattedLineSeries formattedLineSeries)
                {
                    // The value uses the series' own number format instead of the one-decimal
                    // default.
                    string formatString = formattedLineSeries.NumberFormatString;
                    string value = res.DataPoint.Y.ToString(formatString);

                    string unit = string.Format(FORMAT_STRING_COLOUR, hexAqua, dataPointSeries.YAxis.Unit);
                    seriesLines += value + unit + "\n";

                    if (hasStroke) { seriesLines += "</b>"; }
                }
                else
                {
                    // Any other series shows the Y value with one decimal and its axis unit.
                    string value = res.DataPoint.Y.ToString(digitsFormatString);

                    string unit = string.Format(FORMAT_STRING_COLOUR, hexAqua, dataPointSeries.YAxis.Unit);
                    seriesLines += value + unit + "\n";

                    if (hasStroke) { seriesLines += "</b>"; }
                }
            }

            //NOTE: If there is an active annotation within the range of the tooltip, add it to the mix for display

            IEnumerable<Annotation> annotations = GetAnnotationsNearby(trackerHitResult.Position);

            string annotationsLines = "";
            foreach (var annotationNearby in annotations)
            {
                if (annotationNearby is LineAnnotation line)
                {
                    // Uses the annotation's Y axis title, localized when it appears in the lookup
                    // table.
                    string title = line.YAxis.Title;

                    if (_techNameToLocalizationDictionary.ContainsKey(title))
                    {
                        title = LocalizeHelper.Get(_techNameToLocalizationDictionary[title], this);
                    }

                    // The marker is " | " in the line colour, or " - " when the annotation is
                    // horizontal.
                    var append = string.Format(FORMAT_STRING_COLOUR, OxyColourToHex(line.Color), " | ");
                    if (line.Type == LineAnnotationType.Horizontal)
                    {
                        append = string.Format(FORMAT_STRING_COLOUR, OxyColourToHex(line.Color), " - ");
                    }

                    // Line breaks in the annotation text are flattened so each annotation takes
                    // one tooltip line.
                    annotationsLines += $"{append}" + UIStandards.ApplyTitleColour(title + ": ") + UIStandards.ApplyValueColour(line.Text).Replace("\n", " ") + "\n";
                }
            }

            // tooltip header, including title and legend data  
            tooltipText.text = time + seriesLines + annotationsLines;

            // Positioned before activation so the tooltip does not appear at a stale position.
            RepositionTooltip(tooltipRectTransform);

            // show tooltip, if we hava data
            trackerLabel.SetActive(!string.IsNullOrEmpty(seriesLines));
        }

        /// <summary>
        /// Collects line annotations whose screen X lies within 10 pixels of the point. An
        /// annotation at x 205 with the cursor at 212 is included (7 px); at 215 it is excluded
        /// (exactly 10 px).
        /// </summary>
        private IEnumerable<Annotation> GetAnnotationsNearby(ScreenPoint point)
        {
            List<Annotation> activeAnnotationsNearby = new List<Annotation>();

            foreach (var annotation in model.Annotations)
            {
                if (annotation is LineAnnotation la)
                {
                    if (Math.Abs(annotation.XAxis.Transform(la.X, la.Y, la.YAxis).x - point.x) < 10)
                    {
                        activeAnnotationsNearby.Add(annotation);
                    }
                }
            }

            return activeAnnotationsNearby;
        }

        /// <summary>
        /// Places the tooltip at the pointer, shifted up and right by half its size, which puts its
        /// lower-left corner at the pointer when the pivot is centred. It then clamps the tooltip
        /// to the anchor area.
        /// </summary>
        private void RepositionTooltip(RectTransform tooltipRectTransform)
        {
            // set tooltip position to mouse
            Vector3 globalMousePos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(anchorRectTransform, new Vector2(Input.mousePosition.x, Input.mousePosition.y), VectrosityReferencePackage.ScreenSpaceCamera, out globalMousePos);

            float width = tooltipRectTransform.sizeDelta.x / 2;
            float height = tooltipRectTransform.sizeDelta.y / 2;
            tooltipRectTransform.transform.localPosition = tooltipRectTransform.transform.parent.InverseTransformPoint(globalMousePos) + new Vector3(width, height, 0);
            EnsureTooltipStaysOnScreen(tooltipRectTransform, width, height);
        }

        /// <summary>
        /// Treats 0 to width and 0 to height of the anchor rect as the visible range in the tooltip
        /// parent's local space. For example, with width 800, x 750 and offsetX 100, the right edge
        /// overshoots by 50 and x becomes 700. The left test uses x itself, while the bottom test
        /// subtracts offsetY.
        /// </summary>
        private void EnsureTooltipStaysOnScreen(RectTransform tooltipRectTransform, float offsetX, float offsetY)
        {
            // move tooltip, if it would be outside visible area
            float fixedCanvasPosX = tooltipRectTransform.transform.localPosition.x;
            float positionRight = tooltipRectTransform.localPosition.x + offsetX - anchorRectTransform.rect.width;
            if (positionRight > 0) fixedCanvasPosX -= positionRight;
            float positionLeft = tooltipRectTransform.localPosition.x;
            if (positionLeft < 0) fixedCanvasPosX -= positionLeft;

            // same for bottom and top
            float fixedCanvasPosY = tooltipRectTransform.transform.localPosition.y;
            float positionTop = tooltipRectTransform.localPosition.y + offsetY - anchorRectTransform.rect.height;
            if (positionTop > 0) fixedCanvasPosY -= positionTop;
            float positionBottom = tooltipRectTransform.localPosition.y - offsetY;
            if (positionBottom < 0) fixedCanvasPosY -= positionBottom;

            tooltipRectTransform.transform.localPosition = new Vector3(fixedCanvasPosX, fixedCanvasPosY, tooltipRectTransform.transform.localPosition.z);
        }

               

        // convert oxyplot Color to hex string 
        private static string OxyColourToHex(OxyColor oxyColour)
        {
            // Alpha is dropped; a colour with R 255, G 128 and B 0 becomes "#FF8000".
            return "#" + oxyColour.R.ToString("X2") + oxyColour.G.ToString("X2") + oxyColour.B.ToString("X2");
        }



        public void SetClipboardText(string text)
        {
            UnityEngine.Debug.LogError("Set Clipboard Text!");
        }


        public void SetCursorType(CursorType cursorType)
        {
        }

        /// <summary>
        /// Hides the zoom rectangle.
        /// </summary>
        public void HideZoomRectangle()
        {
            UnityEngine.Debug.LogError("Hide Zoom Rectangle!");
        }

        /// <summary>
        /// Shows the zoom rectangle.
        /// </summary>
        /// <param name="rectangle">The zoom rectangle (screen coordinates).</param>
        public void ShowZoomRectangle(OxyRect rectangle)
        {
            UnityEngine.Debug.LogError("Show Zoom Rectangle!");
        }

        /// <summary>
        /// Detaches the previous model and attaches the new one under modelLock. The redraw with a
        /// data update is then queued outside the lock.
        /// </summary>
        public void OnModelChanged()
        {
            lock (this.modelLock)
            {
                if (this.currentModel != null)
                {
                    ((IPlotModel)this.currentModel).AttachPlotView(null);
                    this.currentModel = null;
                }
                if (this.Model != null)
                {
                    ((IPlotModel)this.Model).AttachPlotView(this);
                    this.currentModel = this.Model;
                }
            }
            this.InvalidatePlot();
        }

        #region inputHandling
        /// <summary>
        /// Turns input polling in Update on or off; rendering is unaffected.
        /// </summary>
        public void EnableInput(bool value)
        {
            InputEnabled = value;
        }
        #endregion

        #endregion
    }
}
