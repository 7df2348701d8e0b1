namespace BrateVan
{
    /// <summary>
    /// handler of TReport.ChartNeeded
    /// </summary>
    public delegate void TChartEventHandler ( object sender, TChartEventArgs e );
}
