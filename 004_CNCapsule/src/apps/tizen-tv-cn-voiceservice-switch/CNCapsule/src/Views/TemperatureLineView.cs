/*
 * Draws a line chart of the next 24 hours' temperatures from the list in
 * WeatherViewPresenter.Instance.Future24HWeather. It parses each entry's "temperature", scales the
 * readings into a 50-unit vertical band and places one 8x8 dot per reading, 120 units apart, with
 * a degree label under each dot. Each pair of neighbouring dots is joined by a 1-unit-high line,
 * rotated to the slope between them. Every view hangs under a 704x152 background that is added to
 * the parent view, and each one is recorded so Dispose can release them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    class TemperatureLineView
    {
        private View parentView;
        private View background = null;
        /// <summary>
        /// Holds every view the constructor creates (dots, labels, connecting lines and the
        /// background) so Dispose can release each one.
        /// </summary>
        private List<View> allViewlist = null;

        private readonly int tempLineAreaHeight = 50;
        private readonly int tempLineDotBetween = 120;
        private readonly int tempLineLeftMargin = 48;

        public TemperatureLineView(View parentView)
        {
            this.parentView = parentView;
            allViewlist = new List<View>();
            background = new View();
            background.Size2D = new Size2D(704, 152);
            background.RaiseToTop();

            ArrayList weatherList = WeatherViewPresenter.Instance.Future24HWeather;

            //set background color, dot line;
            int[] tempList = new int[weatherList.Count];
            int i = 0;
            foreach (Dictionary<string, string> dic in weatherList)
            {
                // Each entry must be a Dictionary<string, string> with a "temperature" key holding
                // an integer; a missing key or a non-integer text throws, and the chart is not
                // built.
                tempList[i++] = Int32.Parse(dic["temperature"], global::System.Globalization.CultureInfo.InvariantCulture);
            }

            int[] lineXList = new int[tempList.Length];
            int[] lineYList = new int[tempList.Length];

            // Start values that the first reading always replaces; with an empty list no loop runs
            // and the values are never used.
            int minTemp = Int32.MaxValue;
            int maxTemp = Int32.MinValue;

            for(int j = 0; j < tempList.Length; j++)
            {
                minTemp = Math.Min(minTemp, tempList[j]);
                maxTemp = Math.Max(maxTemp, tempList[j]);
            }

            // Units per degree. For example, min 20 and max 30 give 50 / 10 = 5. When all readings
            // are equal, the result is 0, so every dot sits on the same row and there is no
            // division by zero.
            double resizeVal = maxTemp > minTemp ? (double)tempLineAreaHeight / (maxTemp - minTemp) : 0;

            for (int j = 0; j < tempList.Length; j++)
            {
                // Dots start 48 units in and step 120 units: 48, 168, 288, and so on.
                lineXList[j] = tempLineLeftMargin + j * tempLineDotBetween;
                // Y grows downward, so warmer readings get a smaller Y. With min 20 and a scale of
                // 5, a reading of 30 gives 50 - 10*5 = 0 (top) and 20 gives 50 (bottom).
                lineYList[j] = tempLineAreaHeight - (int)((tempList[j] - minTemp) * resizeVal);
            }

            for(int j = 0; j < tempList.Length; j++)
            {
                var dot = new View
                {
                    BackgroundImage = ResourceManager.TEMP_LINE_DOT,
                    Size2D = new Size2D(8, 8),
                    Position2D = new Position2D(lineXList[j], lineYList[j])
                };

                background.Add(dot);
                allViewlist.Add(dot);

                var textLabel = new TextLabel
                {
                    MaximumSize = new Size2D(50, 32),
                    MinimumSize = new Size2D(0, 32),
                    WidthResizePolicy = ResizePolicyType.UseNaturalSize,
                    Position2D = new Position2D(0, 20),
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PositionUsesPivotPoint = true,
                    PivotPoint = PivotPoint.TopCenter,
                    PointSize = 22,
                    TextColor = Utility.Hex2Color(0xF2F2F2, 1f),
                    FontFamily = "QuavilorOneUI_600",
                    Text = tempList[j] + "°"
                };

                dot.Add(textLabel);
                allViewlist.Add(textLabel);

                // The last dot has no next dot, so it gets no connecting line.
                if (j < tempList.Length - 1)
                {
                    // Length is the straight-line distance to the next dot and the angle is
                    // atan(dy/dx), with dx always 120. For example, dy = -50 gives a length of
                    // sqrt(14400+2500) = 130 and a small upward tilt. The line is a child of the
                    // dot and pivots on its left edge, so it starts at the dot's centre.
                    var rule = new View()
                    {
                        Size2D = new Size2D((int)Math.Sqrt((lineXList[j + 1] - lineXList[j]) * (lineXList[j + 1] - lineXList[j]) + (lineYList[j + 1] - lineYList[j]) * (lineYList[j + 1] - lineYList[j])), 1),
                        PivotPoint = PivotPoint.CenterLeft,
                        BackgroundColor = Utility.Hex2Color(0xFFFFFF, 1f),
                        ParentOrigin = ParentOrigin.Center,
                        Orientation = new Rotation(new Radian((float)Math.Atan((double)(lineYList[j + 1] - lineYList[j]) / (lineXList[j + 1] - lineXList[j]))), Vector3.ZAxis)
                    };
                    dot.Add(rule);
                    allViewlist.Add(rule);
                }
            }
            this.parentView.Add(background);
            // The background is recorded last, so Dispose releases its children before it.
            allViewlist.Add(background);
        }

        public void Dispose()
        {
            foreach(View view in allViewlist)
            {
                CommonFunctions.DisposeView(view);
            }
        }
    }
}
