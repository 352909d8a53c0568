namespace AlreTo.Drawables
{
    /// <summary>How a plottable draws its samples.</summary>
    public enum DrawMode
    {
        Points,
        Lines,
        Crosses,
        WireframeGrid,
        Surface
    }
}
