/*
 * Delegate signatures for notifying callers when a chart map is ready and when a new region starts
 * and ends loading.
 */
using ChartDll.Mobile.Model;

namespace ChartDll.Mobile
{
    public delegate void ChartMapReady(ChartResultBook ChartResult);
    public delegate void StartLoadingNewRegion(string RegionName);
    public delegate void EndLoadingNewRegion();

}
