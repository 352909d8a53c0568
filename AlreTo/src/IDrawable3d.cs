namespace AlreTo
{
    /// <summary>
    /// Something that draws itself into the current GL context, in the current model-view frame.
    /// </summary>
    public interface IDrawable3d
    {
        void Draw();
    }
}
