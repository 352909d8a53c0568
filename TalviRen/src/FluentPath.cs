/*
 * Wraps a path string so components can be appended by chaining, with each join done by
 * PathUtil.CombinePaths, and converts implicitly to string.
 */
namespace TalviRen
{
    public struct FluentPath
    {
        public FluentPath(string mainPath, params string[] otherPathComponents)
        {
            Path = TalviRen.PathUtil.CombinePaths(mainPath, otherPathComponents);
        }

        public string Path { get; set; }
        /// <summary>
        /// Returns a new value and leaves this one unchanged, so it can be reused.
        /// </summary>
        public FluentPath Add(params string[] subPathComponents)
        {
            return new FluentPath(Path, subPathComponents);
        }

        public string File(params string[] pathComponentsEndingInFile)
        {
            return new FluentPath(Path, pathComponentsEndingInFile).Path;
        }

        public static implicit operator string(FluentPath rhs)
        {
            return rhs.Path;
        }
    }
}
