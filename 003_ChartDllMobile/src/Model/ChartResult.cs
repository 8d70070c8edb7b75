/*
 * Outcome of a chart lookup. SameChart is an alias for OldChart.
 */
namespace ChartDll.Mobile.Model {
    public enum ChartResult { NoChartInstalledForPosition, NewChart, OldChart, SameChart = OldChart }
}
