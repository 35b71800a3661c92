/// <summary>
/// A marker's data coordinates.
/// </summary>
public class POI
{
    public float[] xy;
}
