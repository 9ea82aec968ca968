/*
 * Checks how ScaleTool turns pixels into units, converts lengths between units and picks unit
 * symbols from the static CurrentScaleToolMetric, and checks which enum members share a value.
 */
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.Core.Enums;
using Xunit;

namespace EasyPdfTakeoff.Tests
{
    public class ScaleToolTests
    {
        [Fact]
        public void SideAndAreaAreMeasuredInUnitsFromPixelsPerUnit()
        {
            ScaleTool scale = new ScaleTool { ScaleValue = 37.5 };

            // The length in units is the pixel length divided by pixels per unit: 150 / 37.5 = 4.
            // The last argument compares to 10 decimal places.
            Assert.Equal(4, scale.GetScaleSide(150), 10);
            // An area is divided by the square of the scale: 150 × 112.5 = 16875, and 16875 /
            // 1406.25 = 12.
            Assert.Equal(12, scale.GetScaleSquare(150 * 112.5), 10);
            // With no ScaleValue set, GetScaleSide returns the pixel length unchanged.
            Assert.Equal(150, new ScaleTool().GetScaleSide(150));
        }

        [Fact]
        public void LengthsConvertBetweenFeetMetresAndInches()
        {
            // Imperial_architectural is converted as feet: 1 foot gives 0.3048 metres, and 3 feet
            // give 36 inches.
            Assert.Equal(0.3048, ScaleTool.ConvertMetrics(ScaleToolMetrics.Imperial_architectural, ScaleToolMetrics.Meters, 1), 10);
            Assert.Equal(36, ScaleTool.ConvertMetrics(ScaleToolMetrics.Imperial_architectural, ScaleToolMetrics.inch, 3), 10);
            // 1 / 0.0254 inches makes exactly one metre. Converting a unit to itself returns the
            // value unchanged.
            Assert.Equal(1, ScaleTool.ConvertMetrics(ScaleToolMetrics.inch, ScaleToolMetrics.Meters, 1 / 0.0254), 10);
            Assert.Equal(7.5, ScaleTool.ConvertMetrics(ScaleToolMetrics.Meters, ScaleToolMetrics.Meters, 7.5));
        }

        [Fact]
        public void SymbolFollowsTheCurrentMetricPlainAndSquare()
        {
            // CurrentScaleToolMetric is static and shared by all code in the process, so the test
            // saves it and restores it in finally, even when an assertion fails.
            ScaleToolMetrics saved = ScaleTool.CurrentScaleToolMetric;
            try
            {
                ScaleTool.CurrentScaleToolMetric = ScaleToolMetrics.Imperial_architectural;
                Assert.Equal("ft", ScaleTool.GetCurrentScaleSymbol());
                Assert.Equal("ft²", ScaleTool.GetCurrentScaleSymbol(true));
                ScaleTool.CurrentScaleToolMetric = ScaleToolMetrics.Meters;
                Assert.Equal("m", ScaleTool.GetCurrentScaleSymbol(false));
                Assert.Equal("m²", ScaleTool.GetCurrentScaleSymbol(true));
                ScaleTool.CurrentScaleToolMetric = ScaleToolMetrics.inch;
                Assert.Equal("in²", ScaleTool.GetCurrentScaleSymbol(true));
            }
            finally
            {
                ScaleTool.CurrentScaleToolMetric = saved;
            }
        }

        [Fact]
        public void DrawItemStateSynonymsShareTheirState()
        {
            // Assert.Equal on enum members compares their underlying values, so each passing line
            // shows that two names share one value.
            Assert.Equal(DrawItemState.Default, DrawItemState.NotEndDrawing);
            Assert.Equal(DrawItemState.Selected, DrawItemState.Moving);
            Assert.Equal(DrawItemState.Selected, DrawItemState.Ended);
            Assert.Equal(DrawItemState.Empty, DrawItemState.Completed);
            Assert.NotEqual(DrawItemState.Default, DrawItemState.Selected);
            Assert.NotEqual(DrawItemState.Selected, DrawItemState.Normal);
            Assert.Equal(DimensionType.Count, DimensionType.QTY);
            Assert.NotEqual(DimensionType.Area, DimensionType.Perimeter);
        }
    }
}
