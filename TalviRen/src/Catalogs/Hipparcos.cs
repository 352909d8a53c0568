/*
 * Holds a star list, empty on construction, and gives the default catalog location as home
 * directory, then Catalogs, then hipparcos.
 */
using System.Collections.Generic;
using CatalogStar = TalviRen.Star;

namespace TalviRen.Catalogs {
  public class Hipparcos {
    public string DefaultFilePath {
      get {
        return PathUtil.CombinePaths(Paths.ZenbeTroHomeDir, "Catalogs", "hipparcos");
      }
    }

    public Hipparcos() {
      Stars = new List<CatalogStar>();
    }

    public List<CatalogStar> Stars { get; private set; }
  }
}
