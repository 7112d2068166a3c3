/*
 * Shows a hover tooltip and a data cursor for a plot drawn with Vectrosity. ShowTracker lazily
 * instantiates the tooltip and cursor prefabs and moves the cursor to the mouse within the mask.
 * It then builds a rich-text summary of every series at the hovered X position plus nearby line
 * annotations, places the tooltip beside the mouse and clamps it inside the anchor rect.
 * Per-series formatters share one colour-tag format and bold any series whose stroke is thicker
 * than the default. HideTracker only deactivates the tooltip; the cursor object stays where it
 * was.
 */
using UnityEngine;
using UnityEngine.UI;
using OxyPlot;
using OxyPlot.Annotations;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.Graph.OxyplotFramework;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;
using I2.Loc;
using Assets.Scripts.UI.GUI.LanguageSource;
using UnityEngine.Profiling;
using Assets.Scripts.VectrocityOxyplot;
using Assets.Scripts.Graph.VectrocityOxyplot.PloteView.VectrocityInfoPanel;
using OxyPlot.Series;
using DecoMessageAreaSeries = Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.DecoMessageAreaSeries;

namespace Assets.Scripts.Graph.VectrocityOxyplot.PlotView.VectrocityInfoPanel
{
    public class VectrocityInfoPanel : MonoBehaviour
    {
        [SerializeField]
        private VectrosityReferencePackage _vectrosityReferencePackage;

        /// <summary>
        /// The rect transform the tooltip will be anchored to - 
        /// it will try to avoid going outside this area
        /// To not require a specific anchoring for this rect transform
        /// (In case plot view is canvas rendered with constrained size)
        /// </summary>
        [SerializeField]
        private RectTransform _anchorRectTransform;

        /// <summary>
        /// These are created on the first ShowTracker call, not in Awake, so they stay null until
        /// then.
        /// </summary>
        private GameObject _tooltipPanel;
        private RectTransform _tipRectTransform;
        private Text _tooltipTextComponent;

        private GameObject _dataCursorGameObject;
        private RectTransform _maskRectTransform;

        /// <summary>
        /// Unity rich-text colour tag, where {0} is a colour such as a hex string and {1} is the
        /// wrapped text.
        /// </summary>
        private const string FORMAT_STRING_COLOUR = "<color={0}>{1}</color>";

        /// <summary>
        /// Hex colour for unit labels, shared by every formatter below.
        /// </summary>
        private string UNITS_COLOUR_STRING = VectrocityColourUtility.OxyColourToHex(OxyColors.Cyan);
        /// <summary>
        /// Default one-decimal format; for example, 12.345 becomes 12.3.
        /// </summary>
        private string NUMBER_FORMAT_STRING = "0.0";

        private void Awake()
        {

            HideTracker();
        }

        /// <summary>
        /// Each block runs only while its object is null, so repeated calls instantiate only once.
        /// _maskRectTransform is set in the cursor block, and UpdateDataCursor relies on it.
        /// </summary>
        private void CreatePrefabs()
        {
            if (_tooltipPanel == null)
            {
                _tooltipPanel = Instantiate(_vectrosityReferencePackage.TooltipPrefab);
                // Passing false keeps the prefab's local layout under the canvas rather than its
                // world position.
                _tooltipPanel.transform.SetParent(_vectrosityReferencePackage.VectorCanvas.transform, false);

                _tooltipTextComponent = _tooltipPanel.GetComponentInChildren<Text>();
                _tipRectTransform = _tooltipPanel.GetComponent<RectTransform>();
            }

            if (_dataCursorGameObject == null)
            {
                _maskRectTransform = _vectrosityReferencePackage.Mask.GetComponent<RectTransform>();

                _dataCursorGameObject = Instantiate(_vectrosityReferencePackage.CursorPrefab);
                // Passing true keeps the cursor's world position while reparenting it under the
                // mask.
                _dataCursorGameObject.transform.SetParent(_maskRectTransform, true);
            }
        }

        public void HideTracker()
        {
            if (_tooltipPanel != null)
            {
                _tooltipPanel.SetActive(false);
            }
        }

        public void ShowTracker(PlotModel model, TrackerHitResult trackerHitResult)
        {
            // CreatePrefabs must run first, because UpdateDataCursor and the text assignment use
            // the objects and the mask transform it sets.
            CreatePrefabs();
            UpdateDataCursor();

            string trackerString = GetTooltipString(model, trackerHitResult);
            _tooltipTextComponent.text = trackerString;
            RepositionTooltip(_tipRectTransform);
            // The tooltip is repositioned even when its text is empty, but it is shown only if
            // some text was produced.
            _tooltipPanel.SetActive(!string.IsNullOrEmpty(trackerString));
        }

        /// <summary>
        /// Projects the mouse's screen position onto the mask rect's plane through the screen-space
        /// camera, then converts that world point into the cursor parent's local space.
        /// </summary>
        private void UpdateDataCursor()
        {
            Vector3 mouseWorldPosition;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_maskRectTransform, new Vector2(Input.mousePosition.x, Input.mousePosition.y), _vectrosityReferencePackage.ScreenSpaceCamera, out mouseWorldPosition);
            _dataCursorGameObject.transform.localPosition = _dataCursorGameObject.transform.parent.InverseTransformPoint(mouseWorldPosition);
        }

        private void RepositionTooltip(RectTransform tooltipRectTransform)
        {
            Vector3 mouseWorldPosition;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_anchorRectTransform, new Vector2(Input.mousePosition.x, Input.mousePosition.y), _vectrosityReferencePackage.ScreenSpaceCamera, out mouseWorldPosition);
        
            // Shifts the tooltip up and to the right of the cursor by half its width and height;
            // for example, a 200 by 100 tooltip moves by (100, 50).
            float offsetX = tooltipRectTransform.sizeDelta.x / 2;
            float offsetY = tooltipRectTransform.sizeDelta.y / 2;
            tooltipRectTransform.transform.localPosition = tooltipRectTransform.transform.parent.InverseTransformPoint(mouseWorldPosition) + new Vector3(offsetX, offsetY, 0);
            
            // Clamping runs after the move, so it reads the new local position.
            EnsureTooltipStaysOnScreen(tooltipRectTransform, offsetX, offsetY);
        }

        /// <summary>
        /// For each series this takes the point nearest the hovered screen X, and a
        /// DecoMessageAreaSeries uses its own tracker lookup instead. Every series is cast to
        /// DataPointSeries, so any other series type throws InvalidCastException. The depth series'
        /// time line comes first, then one line per visible series, then the annotation lines.
        /// </summary>
        private string GetTooltipString(PlotModel model, TrackerHitResult trackerHitResult)
        {
            string nonDepthString = "";
            string depthString = "";
            foreach (Series series in model.Series)
            {
                DataPointSeries modelDataPointSeries = (DataPointSeries)series;

                TrackerHitResult dataPoint = modelDataPointSeries.GetNearestPointToX(0, trackerHitResult.Position);
                var decoMessageDataPoint = series as DecoMessageAreaSeries;
                if(decoMessageDataPoint != null)
                {
                    dataPoint = decoMessageDataPoint.GetNearestTrackerDataPointToX(0, trackerHitResult.Position);
                }

                if (dataPoint != null)
                {
                    // Only the depth series contributes the time line, and it is added before the
                    // visibility check, so it appears even when that series is hidden.
                    if (series.TrackerKey == GeneralGraphSeriesDictionaries.GraphKeys[GraphSeriesType.Depth])
                    {
                        depthString += GetDepthString(dataPoint);
                    }

                    if (series.IsVisible)
                    {
                        // A series counts as hovered when its stroke is thicker than the default
                        // line thickness, and its line is then wrapped in bold.
                        bool isHoveredOver = (VectrocityColourUtility.GetSeriesStrokeThickness(series) > OxyplotGraphConstants.DEFAULT_LINE_THICKNESS);

                        if (isHoveredOver)
                        {
                            // Whichever formatter runs below closes this bold tag; in the plain
                            // case it is closed after GetSeriesValue.
                            nonDepthString += "<b>";
                        }

                        nonDepthString += GetLocalizedTitle(series, isHoveredOver);


                        if (decoMessageDataPoint != null)
                        {
                            nonDepthString += GetDecoString(decoMessageDataPoint, trackerHitResult, modelDataPointSeries, isHoveredOver);
                        }
                        else
                        {
                            var aiLineSeries = series as AiLineSeries;
                            if (aiLineSeries != null)
                            {
                                nonDepthString += GetSacAndTankString(trackerHitResult, modelDataPointSeries, aiLineSeries, isHoveredOver);
                            }
                            else
                            {
                                var formattedLineSeries = series as FormattedLineSeries;

                                if (formattedLineSeries != null)
                                {
                                    nonDepthString += GetFormattedLineSeriesString(dataPoint, modelDataPointSeries, formattedLineSeries, isHoveredOver);
                                }
                                else
                                {
                                    nonDepthString += GetSeriesValue(dataPoint, modelDataPointSeries);

                                    if (isHoveredOver)
                                    {
                                        nonDepthString += "</b>";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            string trackerString = depthString + nonDepthString + GetAnnotationString(model, trackerHitResult);
            return trackerString;
        }

        /// <summary>
        /// Pressure series titles become a localized tank label built from the number in the title.
        /// Other titles are looked up in the localization dictionary, and unknown ones are logged
        /// and shown raw. The result is a series-coloured square followed by the title and a colon,
        /// in white when hovered and grey otherwise.
        /// </summary>
        private string GetLocalizedTitle(Series currentSeries, bool isHoveredOver)
        {
            var title = currentSeries.Title ?? "";

            if (currentSeries.TrackerKey == GeneralGraphSeriesDictionaries.GraphKeys[GraphSeriesType.Pressure])
            {
                // Takes the first run of digits, so 'Tank 2' gives 2; a title with no digits makes
                // int.Parse throw FormatException.
                int number = int.Parse(Regex.Match(title, @"\d+").Value);
                title = string.Format(ScriptLocalization.dive_details.f_tank_0, number);
            }
            else if (!GeneralGraphSeriesDictionaries.TechNameToLocalizationDictionary.ContainsKey(title))
            {
                Debug.Log("Add name to GraphSeriesDictionaries.TechNameToLocalizationDictionary: [" + title + "]");
            }
            else
            {
                // Falls back to the untranslated Title when the lookup returns null.
                title = LocalizationManager.GetTranslation(GeneralGraphSeriesDictionaries.TechNameToLocalizationDictionary[title], true, 0, true, false, null, null, true) ?? currentSeries.Title;
            }

            string seriesColourString = VectrocityColourUtility.GetSeriesColourString(currentSeries);
            string titleColourString = isHoveredOver ? "#FFFFFF" : "#BBBBBB";

            return string.Format(FORMAT_STRING_COLOUR, seriesColourString, "■ ") + string.Format(FORMAT_STRING_COLOUR, titleColourString, title + ": ");
        }

        /// <summary>
        /// Formats the data point's X value, in seconds, as elapsed time. Hours are shown only when
        /// non-zero, minutes only when hours or minutes are non-zero, and seconds always. Example,
        /// if UnitConverter uses the usual 60 and 3600 factors: 3725 s gives 1 hour, floor(125 /
        /// 60) = 2 minutes and 5 seconds, shown as 01, 02 and 05 with coloured abbreviations.
        /// </summary>
        private string GetDepthString(TrackerHitResult dataPoint)
        {
            var dataPointTimeSeconds = (float)dataPoint.DataPoint.X;

            float hours = Mathf.Floor(UnitConverter.SecondsToHours(dataPointTimeSeconds));
            float minutes = Mathf.Floor(UnitConverter.SecondsToMinutes(dataPointTimeSeconds - UnitConverter.HoursToSeconds(hours)));
            float seconds = dataPointTimeSeconds - UnitConverter.MinutesToSeconds(minutes) - UnitConverter.HoursToSeconds(hours);

            string hoursAbbreviation = ScriptLocalization.dive_computer.hours_abbreviation;
            string minutesAbbreviation = ScriptLocalization.dive_computer.minutes_abbreviation;
            string secondsAbbreviation = ScriptLocalization.dive_computer.seconds_abbreviation;

            string hoursString = (hours > 0) ? hours.ToString("00") + string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, hoursAbbreviation + " ") : "";
            string minutesString = (hours > 0 || minutes > 0) ? minutes.ToString("00") + string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, minutesAbbreviation + " ") : "";
            // The "00" format rounds any fractional seconds, so 5.6 shows as 06.
            string seconds2DecimalString = seconds.ToString("00") + string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, secondsAbbreviation);

            string depthDisplayString = hoursString + minutesString + seconds2DecimalString + "\n";
            return string.Format(FORMAT_STRING_COLOUR, "#BBBBBB", ScriptLocalization.common.time) + " " + depthDisplayString;
        }

        /// <summary>
        /// Builds two lines: the deco value at the marker, and an indented line with the TTS and
        /// TTS-at-+5 values from the deco series. When the deco text contains the localized NDL
        /// label, the numeric value and its unit are left out.
        /// </summary>
        private string GetDecoString(DecoMessageAreaSeries decoMessageSeries, TrackerHitResult trackerHitResult, DataPointSeries modelDataPointSeries, bool isHoveredOver)
        {
            string decoString = "";
            string decoUnitsColourString = string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, modelDataPointSeries.YAxis.Unit);
            string minutesAbbreviationColourString = string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, ScriptLocalization.dive_computer.minutes_abbreviation);
            
            string decoValueAtMarker = decoMessageSeries.GetNearestStringToX(0, trackerHitResult.Position, NUMBER_FORMAT_STRING, minutesAbbreviationColourString);
            // If no nearest point is found, the null-conditional yields null, which concatenates
            // as empty, leaving only the unit before the deco text.
            decoString += (!decoValueAtMarker.Contains(ScriptLocalization.dive_computer.ndl) ? modelDataPointSeries.GetNearestPointToX(0, trackerHitResult.Position)?.DataPoint.Y.ToString(NUMBER_FORMAT_STRING) + decoUnitsColourString : "") + decoValueAtMarker + "\n";

            string ttsDisplayString = ScriptLocalization.dive_details.tts;
            // A hovered row uses the value colour for its labels so the whole row stands out;
            // other rows use the title colour.
            if (isHoveredOver)
            {
                ttsDisplayString = UIStandards.ApplyValueColour(ttsDisplayString + ":");
            }
            else
            {
                ttsDisplayString = UIStandards.ApplyTitleColour(ttsDisplayString + ":");
            }

            ttsDisplayString += decoMessageSeries.GetNearestTtsStringToX(0, trackerHitResult.Position, NUMBER_FORMAT_STRING, minutesAbbreviationColourString);
            ttsDisplayString += " ";

            string stringPlusFive = "@+5: ";
            if (isHoveredOver)
            {
                ttsDisplayString += UIStandards.ApplyValueColour(stringPlusFive);
            }
            else
            {
                ttsDisplayString += UIStandards.ApplyTitleColour(stringPlusFive);
            }

            string ttsDisplayStringAtPlusFive = decoMessageSeries.GetNearestTtsAtPlusFiveStringToX(0, trackerHitResult.Position, NUMBER_FORMAT_STRING, minutesAbbreviationColourString);
            decoString += "    " + ttsDisplayString + " " + ttsDisplayStringAtPlusFive + "\n";

            // Closes the bold tag opened in GetTooltipString for a hovered series.
            if (isHoveredOver)
            {
                decoString += "</b>";
            }

            return decoString;
        }

        /// <summary>
        /// The AI line series formats its own value at the hovered position, using the coloured
        /// unit string it is given.
        /// </summary>
        private string GetSacAndTankString(TrackerHitResult trackerHitResult, DataPointSeries modelDataPointSeries, AiLineSeries aiLineSeries, bool isHoveredOver)
        {
            string unitsColourString = string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, modelDataPointSeries.YAxis.Unit);

            string tooltip = aiLineSeries.GetNearestStringToX(0, trackerHitResult.Position, unitsColourString);
            tooltip += "\n";

            if (isHoveredOver)
            {
                tooltip += "</b>";
            }

            return tooltip;
        }

        /// <summary>
        /// Uses the series' own number format instead of the default one-decimal format.
        /// </summary>
        private string GetFormattedLineSeriesString(TrackerHitResult dataPoint, DataPointSeries modelDataPointSeries, FormattedLineSeries formattedLineSeries, bool isHoveredOver)
        {
            var numberFormat = formattedLineSeries.NumberFormatString;

            string seriesValuePoints = dataPoint.DataPoint.Y.ToString(numberFormat);
            string unitsColourString = string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, modelDataPointSeries.YAxis.Unit);

            string tooltip = seriesValuePoints + unitsColourString + "\n";

            if (isHoveredOver)
            {
                tooltip += "</b>";
            }

            return tooltip;
        }

        /// <summary>
        /// Plain-series path with one decimal and the Y axis unit; the caller closes the bold tag
        /// for this path.
        /// </summary>
        private string GetSeriesValue(TrackerHitResult dataPoint, DataPointSeries modelDataPointSeries)
        {
            string dataPointValue = dataPoint.DataPoint.Y.ToString(NUMBER_FORMAT_STRING);
            return dataPointValue + string.Format(FORMAT_STRING_COLOUR, UNITS_COLOUR_STRING, modelDataPointSeries.YAxis.Unit) + "\n";
        }

        /// <summary>
        /// Adds one line per nearby line annotation: a marker in the annotation's colour (' | ' for
        /// vertical, ' - ' for horizontal), the localized Y axis title, and the annotation text
        /// with newlines replaced by spaces so it stays on one row.
        /// </summary>
        private string GetAnnotationString(PlotModel model, TrackerHitResult trackerHitResult)
        {
            IEnumerable<Annotation> annotations = GetAnnotationsNearby(model, trackerHitResult.Position);
            string tooltip = "";

            foreach(Annotation annotation in annotations)
            {
                if(annotation is LineAnnotation)
                {
                    LineAnnotation line = (LineAnnotation)annotation;
                    string title = line.YAxis.Title;

                    // Indexes the dictionary directly, so a Y axis title missing from it throws
                    // KeyNotFoundException, unlike GetLocalizedTitle, which logs and continues.
                    title = LocalizeHelper.Get(GeneralGraphSeriesDictionaries.TechNameToLocalizationDictionary[title], this);

                    string colorString = string.Format(FORMAT_STRING_COLOUR, VectrocityColourUtility.OxyColourToHex(line.Color), " | ");
                    if (line.Type == LineAnnotationType.Horizontal)
                    {
                        colorString = string.Format(FORMAT_STRING_COLOUR, VectrocityColourUtility.OxyColourToHex(line.Color), " - ");
                    }

                    tooltip +=  colorString + UIStandards.ApplyTitleColour(title + ": ") + UIStandards.ApplyValueColour(line.Text).Replace("\n", " ") + "\n";
                }
            }

            return tooltip;
        }

        /// <summary>
        /// Get list of annotations whose x position is exactly at x or +/- 10 around the x
        /// </summary>
        /// <param name="model"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private IEnumerable<Annotation> GetAnnotationsNearby(PlotModel model, global::OxyPlot.ScreenPoint point)
        {
            List<Annotation> annotationsNearby = new List<Annotation>();

            foreach (Annotation annotation in model.Annotations)
            {
                if (annotation is LineAnnotation)
                {
                    LineAnnotation annot = (LineAnnotation)annotation;
                    // Converts the annotation's data coordinates to screen space and compares only
                    // X. The test is strict, so an annotation 9.9 units away is included and one
                    // exactly 10 away is not.
                    if (Math.Abs(annotation.XAxis.Transform(annot.X, annot.Y, annot.YAxis).X - point.X) < 10)
                    {
                        annotationsNearby.Add(annotation);
                    }
                }
            }

            return annotationsNearby;
        }

        /// <summary>
        /// Each edge check reads the tooltip's current local position, not the running adjusted
        /// value, and pushes it back inside the anchor's width and height. Example: with anchor
        /// width 400, an x of 350 and an offsetX of 100 overshoot by 50, so x becomes 300. The left
        /// test compares x itself with 0, while the bottom test uses y minus offsetY.
        /// </summary>
        private void EnsureTooltipStaysOnScreen(RectTransform tooltipRectTransform, float offsetX, float offsetY)
        {
            float tooltipRectTransformLocalPositionX = tooltipRectTransform.transform.localPosition.x;

            //Mouse positions are based in screen space, but we must ensure it stays in plot view space except in one case
            //It can go outside the graph to cover the date/time anchored on the y axis (dive computer), and that's always the bottom left corner, so:
            //Right side
            float offScreenXRight = tooltipRectTransform.localPosition.x + offsetX - _anchorRectTransform.rect.width;
            if (offScreenXRight > 0f)
            {
                tooltipRectTransformLocalPositionX -= offScreenXRight;
            }

            //Left side - allowing 0f so it can cover the dateTimeAnchoredLabel if needed
            float offScreenXLeft = tooltipRectTransform.localPosition.x;
            if (offScreenXLeft < 0f)
            {
                tooltipRectTransformLocalPositionX -= offScreenXLeft;
            }

            float tooltipRectTransformLocalPositionY = tooltipRectTransform.transform.localPosition.y;

            //Top side
            float offScreenYTop = tooltipRectTransform.localPosition.y + offsetY - _anchorRectTransform.rect.height;
            if (offScreenYTop > 0f)
            {
                tooltipRectTransformLocalPositionY -= offScreenYTop;
            }

            //Bottom side
            float offScreenYBottom = tooltipRectTransform.localPosition.y - offsetY;
            if (offScreenYBottom < 0f)
            {
                tooltipRectTransformLocalPositionY -= offScreenYBottom;
            }

            // Keeps the existing Z so the tooltip's depth is unchanged.
            tooltipRectTransform.transform.localPosition = new Vector3(tooltipRectTransformLocalPositionX, tooltipRectTransformLocalPositionY, tooltipRectTransform.transform.localPosition.z);
        }
    }
}
