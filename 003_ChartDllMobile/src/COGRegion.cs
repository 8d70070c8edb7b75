/// <summary>
/// Region of the course over the ground
/// </summary>
public class COGRegion {
    /// <summary>
    /// Bounds are in degrees; IsValid widens them by 5 on each side.
    /// </summary>
    public double Minimum { get; set; }
    public double Maximum { get; set; }
}
