namespace SimpleFits
{
    public class FitsToBitmap
    {
        public FitsToBitmap()
        {
        }
    }
}
