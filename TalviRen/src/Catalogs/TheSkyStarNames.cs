/*
 * Builds two static lookup tables from literal data: constellations with their abbreviation,
 * nominative name and genitive form, and named stars with their HR number, Flamsteed number, Bayer
 * code and constellation code. Both tables start as empty arrays and are filled here only by their
 * class's Load method, so callers must call Load before reading ConstellationNames.Names,
 * DorrovanStarNames.Stars or DorrovanStarNames.HrDesignationToStar. Each Load first checks for an
 * empty table, so calls after the first fill do nothing. In the star rows, the constellation code
 * is written in the same mixed-case form as ConstellationName.AbbrevWithCase, such as "UMa". No
 * code here joins the two tables.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Catalogs {
  /// <summary>
  /// Holds one constellation's names; every property has a private setter and is assigned only in
  /// the constructor, so values are fixed once built.
  /// </summary>
  public class ConstellationName {
    /// <summary>
    /// abbrevWithCase must not be null, because ToLowerInvariant is called on it at once and a null
    /// would throw NullReferenceException; name and genitive are stored as given, null included.
    /// </summary>
    public ConstellationName(string abbrevWithCase, string name, string genitive) {
      AbbrevWithCase = abbrevWithCase;
      // The lowercase copy is computed once here with the invariant culture, so the result does
      // not depend on the current culture; for example "CVn" gives "cvn" and "TrA" gives "tra".
      AbbrevLower = abbrevWithCase.ToLowerInvariant();
      Name = name;
      Genitive = genitive;
    }

    /// <summary>
    /// Lowercase form of the abbreviation, such as "cma" for "CMa"; input compared against it must
    /// be lowercased the same way to match.
    /// </summary>
    public string AbbrevLower { get; private set; }

    /// <summary>
    /// Abbreviation exactly as passed to the constructor, such as "CMa"; this is the form the star
    /// rows in DorrovanStarNames use for their constellation code.
    /// </summary>
    public string AbbrevWithCase { get; private set; }

    /// <summary>
    /// Nominative name, which may contain a space, as in "Canis Major" or "Coma Berenices".
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Genitive form, which can be identical to Name, as in "Camelopardalis" and "Puppis", so the
    /// two cannot be told apart by comparing them.
    /// </summary>
    public string Genitive { get; private set; }
  }

  /// <summary>
  /// Static holder for the constellation table; it has no instance state and no index, so finding
  /// an entry by abbreviation means scanning Names.
  /// </summary>
  public class ConstellationNames {
    /// <summary>
    /// Starts as a zero-length array rather than null, so Load's Length test works and a caller
    /// reading before Load sees an empty table instead of a null.
    /// </summary>
    public static ConstellationName[] Names = new ConstellationName[0];

    /// <summary>
    /// Fills Names on the first call and does nothing on later calls while the array is non-empty.
    /// </summary>
    public static void Load() {
      // A null Names would throw here, because this check does not test for null as
      // DorrovanStarNames.Load does.
      if (Names.Length == 0) {
        // The whole table is swapped in by a single assignment, so a caller still holding the
        // earlier empty array keeps seeing it. Rows are listed by Latin name, not by abbreviation,
        // which puts "Aqr" before "Aql".
        Names = new ConstellationName[] {
        new ConstellationName("And","Andromeda","Andromedae"),
        new ConstellationName("Ant","Antlia","Antliae"),
        new ConstellationName("Aps","Apus","Apodis"),
        new ConstellationName("Aqr","Aquarius","Aquarii"),
        new ConstellationName("Aql","Aquila","Aquilae"),
        new ConstellationName("Ara","Ara","Arae"),
        new ConstellationName("Ari","Aries","Arietis"),
        new ConstellationName("Aur","Auriga","Aurigae"),
        new ConstellationName("Boo","Boötes","Boötis"),
        new ConstellationName("Cae","Caelum","Caeli"),
        new ConstellationName("Cam","Camelopardalis","Camelopardalis"),
        new ConstellationName("Cnc","Cancer","Cancri"),
        new ConstellationName("CVn","Canes Venatici","Canum Venaticorum"),
        new ConstellationName("CMa","Canis Major","Canis Majoris"),
        new ConstellationName("CMi","Canis Minor","Canis Minoris"),
        new ConstellationName("Cap","Capricornus","Capricorni"),
        new ConstellationName("Car","Carina","Carinae"),
        new ConstellationName("Cas","Cassiopeia","Cassiopeiae"),
        new ConstellationName("Cen","Centaurus","Centauri"),
        new ConstellationName("Cep","Cepheus","Cephei"),
        new ConstellationName("Cet","Cetus","Ceti"),
        new ConstellationName("Cha","Chamaeleon","Chamaeleontis"),
        new ConstellationName("Cir","Circinus","Circini"),
        new ConstellationName("Col","Columba","Columbae"),
        new ConstellationName("Com","Coma Berenices","Comae Berenices"),
        new ConstellationName("CrA","Corona Australis","Coronae Australis"),
        new ConstellationName("CrB","Corona Borealis","Coronae Borealis"),
        new ConstellationName("Crv","Corvus","Corvi"),
        new ConstellationName("Crt","Crater","Crateris"),
        new ConstellationName("Cru","Crux","Crucis"),
        new ConstellationName("Cyg","Cygnus","Cygni"),
        new ConstellationName("Del","Delphinus","Delphini"),
        new ConstellationName("Dor","Dorado","Doradus"),
        new ConstellationName("Dra","Draco","Draconis"),
        new ConstellationName("Eql","Equuleus","Equulei"),
        new ConstellationName("Eri","Eridanus","Eridani"),
        new ConstellationName("For","Fornax","Fornacis"),
        new ConstellationName("Gem","Gemini","Geminorum"),
        new ConstellationName("Gru","Grus","Gruis"),
        new ConstellationName("Her","Hercules","Herculis"),
        new ConstellationName("Hor","Horologium","Horologii"),
        new ConstellationName("Hya","Hydra","Hydrae"),
        new ConstellationName("Hyi","Hydrus","Hydri"),
        new ConstellationName("Ind","Indus","Indi"),
        new ConstellationName("Lac","Lacerta","Lacertae"),
        new ConstellationName("Leo","Leo","Leonis"),
        new ConstellationName("LMi","Leo Minor","Leonis Minoris"),
        new ConstellationName("Lep","Lepus","Leporis"),
        new ConstellationName("Lib","Libra","Librae"),
        new ConstellationName("Lup","Lupus","Lupi"),
        new ConstellationName("Lyn","Lynx","Lyncis"),
        new ConstellationName("Lyr","Lyra","Lyrae"),
        new ConstellationName("Men","Mensa","Mensae"),
        new ConstellationName("Mic","Microscopium","Microscopii"),
        new ConstellationName("Mon","Monoceros","Monocerotis"),
        new ConstellationName("Mus","Musca","Muscae"),
        new ConstellationName("Nor","Norma","Normae"),
        new ConstellationName("Oct","Octans","Octantis"),
        new ConstellationName("Oph","Ophiuchus","Ophiuchi"),
        new ConstellationName("Ori","Orion","Orionis"),
        new ConstellationName("Pav","Pavo","Pavonis"),
        new ConstellationName("Peg","Pegasus","Pegasi"),
        new ConstellationName("Per","Perseus","Persei"),
        new ConstellationName("Phe","Phoenix","Phoenicis"),
        new ConstellationName("Pic","Pictor","Pictoris"),
        new ConstellationName("Psc","Pisces","Piscium"),
        new ConstellationName("PsA","Piscis Austrinus","Piscis Austrini"),
        new ConstellationName("Pup","Puppis","Puppis"),
        new ConstellationName("Pyx","Pyxis","Pyxidis"),
        new ConstellationName("Ret","Reticulum","Reticulii"),
        new ConstellationName("Sge","Sagitta","Sagittae"),
        new ConstellationName("Sgr","Sagittarius","Sagittarii"),
        new ConstellationName("Sco","Scorpius","Scorpii"),
        new ConstellationName("Scl","Sculptor","Sculptoris"),
        new ConstellationName("Sct","Scutum","Scuti"),
        new ConstellationName("Ser","Serpens","Serpentis"),
        new ConstellationName("Sex","Sextans","Sextantis"),
        new ConstellationName("Tau","Taurus","Tauri"),
        new ConstellationName("Tel","Telescopium","Telescopii"),
        new ConstellationName("Tri","Triangulum","Trianguli"),
        new ConstellationName("TrA","Triangulum Australe","Trianguli Australis"),
        new ConstellationName("Tuc","Tucana","Tucanae"),
        new ConstellationName("UMa","Ursa Major","Ursae Majoris"),
        new ConstellationName("UMi","Ursa Minor","Ursae Minoris"),
        new ConstellationName("Vel","Vela","Velorum"),
        new ConstellationName("Vir","Virgo","Virginis"),
        new ConstellationName("Vol","Volans","Volantis"),
        new ConstellationName("Vul","Vulpecula","Vulpeculae")
      };
      }
    }
  }

  /// <summary>
  /// Static holder for the named-star table and an index from HR number to star; both are filled
  /// together by Load.
  /// </summary>
  public class DorrovanStarNames {
    /// <summary>
    /// Starts as a zero-length array so that reads before Load see an empty table; Load also
    /// accepts null here.
    /// </summary>
    public static NamedStar[] Stars = new NamedStar[0];
    /// <summary>
    /// Filled only inside Load's branch, and never cleared; reading it before Load gives an empty
    /// dictionary.
    /// </summary>
    public static Dictionary<int, NamedStar> HrDesignationToStar =
      new Dictionary<int, NamedStar>();

    /// <summary>
    /// Builds the star array and then indexes it by HR number, in that order, because the loop
    /// reads from the new Stars.
    /// </summary>
    public static void Load() {
      // If Stars was already set to a non-empty array, Load returns without touching
      // HrDesignationToStar, so that index is not rebuilt from the other array.
      if (Stars == null || Stars.Length == 0) {
        // Each row passes name, HR number, Flamsteed number, Bayer code, superscript and
        // constellation code. The integer literals compile because C# converts an int constant to
        // short or byte when it is in range; an HR number above 32767 or a Flamsteed number above
        // 255 would not compile. Rows with a null Bayer code carry a Flamsteed number instead,
        // such as 80 for Alcor. The superscript is 0 in every row; where digits are needed they
        // sit in the Bayer text, as in "tau02" and "omi02". Two-letter codes are padded with a
        // dot, as in "mu." and "nu.".
        Stars = new NamedStar[] {
          //            name HR      F  Bayer     S   Con
          new NamedStar("Acamar", 897, 0, "the", 0, "Eri"),
          new NamedStar("Achernar", 472, 0, "alf", 0, "Eri"),
          new NamedStar("Achird", 219, 0, "eta", 0, "Cas"),
          new NamedStar("Acrux", 4730, 0, "alf", 0, "Cru"),
          new NamedStar("Acubens", 3572, 0, "alf", 0, "Cnc"),
          new NamedStar("Adhafera", 4031, 0, "zet", 0, "Leo"),
          new NamedStar("Adhara", 2618, 0, "eps", 0, "CMa"),
          new NamedStar("Adhil", 390, 0, "ksi", 0, "And"),
          new NamedStar("Ain", 1409, 0, "eps", 0, "Tau"),
          new NamedStar("Alaraph", 4540, 0, "bet", 0, "Vir"),
          new NamedStar("Albali", 7950, 0, "eps", 0, "Aqr"),
          new NamedStar("Albireo", 7417, 0, "bet", 0, "Cyg"),
          new NamedStar("Alchibah", 4623, 0, "alf", 0, "Crv"),
          new NamedStar("Alcor", 5062, 80, null, 0, "UMa"),
          new NamedStar("Alcyone", 0, 0, "eta", 0, "Tau"),
          new NamedStar("Aldebaran", 1457, 0, "alf", 0, "Tau"),
          new NamedStar("Alderamin", 8162, 0, "alf", 0, "Cep"),
          new NamedStar("Aldhanab", 8353, 0, "gam", 0, "Gru"),
          new NamedStar("Alfecca Meridiana", 7254, 0, "alf", 0, "CrA"),
          new NamedStar("Alfirk", 8238, 0, "bet", 0, "Cep"),
          new NamedStar("Algenib", 39, 0, "gam", 0, "Peg"),
          new NamedStar("Algieba", 4057, 0, "gam", 0, "Leo"),
          new NamedStar("Algol", 936, 0, "bet", 0, "Per"),
          new NamedStar("Algorab", 4757, 0, "del", 0, "Crv"),
          new NamedStar("Alhaud", 3775, 0, "the", 0, "UMa"),
          new NamedStar("Alhena", 2421, 0, "gam", 0, "Gem"),
          new NamedStar("Alioth", 4905, 0, "eps", 0, "UMa"),
          new NamedStar("Alkaid", 5191, 0, "eta", 0, "UMa"),
          new NamedStar("Alkalurops", 5733, 0, "mu.", 0, "Boo"),
          new NamedStar("Alkes", 4287, 0, "alf", 0, "Crt"),
          new NamedStar("Almach", 603, 0, "gam", 0, "And"),
          new NamedStar("Alnair", 8425, 0, "alf", 0, "Gru"),
          new NamedStar("Alnilam", 1903, 0, "eps", 0, "Ori"),
          new NamedStar("Alnitak", 1948, 0, "zet", 0, "Ori"),
          new NamedStar("Alniyat", 6084, 0, "sig", 0, "Sco"),
          new NamedStar("Alpha Centauri", 5459, 0, "alf", 0, "Cen"),
          new NamedStar("Alphard", 3748, 0, "alf", 0, "Hya"),
          new NamedStar("Alphecca", 5793, 0, "alf", 0, "CrB"),
          new NamedStar("Alpheratz", 15, 0, "alf", 0, "And"),
          new NamedStar("Alrai", 8974, 0, "gam", 0, "Cep"),
          new NamedStar("Alrescha", 595, 0, "alf", 0, "Psc"),
          new NamedStar("Alsaphi", 7462, 0, "sig", 0, "Dra"),
          new NamedStar("Alsciaukat", 3275, 31, null, 0, "Lyn"),
          new NamedStar("Alshain", 7602, 0, "bet", 0, "Aql"),
          new NamedStar("Altair", 7557, 0, "alf", 0, "Aql"),
          new NamedStar("Altais", 7310, 0, "del", 0, "Dra"),
          new NamedStar("Alterf", 3773, 0, "lam", 0, "Leo"),
          new NamedStar("Aludra", 2827, 0, "eta", 0, "CMa"),
          new NamedStar("Alula Australis", 4374, 0, "ksi", 0, "UMa"),
          new NamedStar("Alula Borealis", 4377, 0, "nu.", 0, "UMa"),
          new NamedStar("Alwaid", 6536, 0, "bet", 0, "Dra"),
          new NamedStar("Alya", 7141, 0, "the", 0, "Ser"),
          new NamedStar("Ancha", 8499, 0, "the", 0, "Aqr"),
          new NamedStar("Angetenar", 850, 0, "tau02", 0, "Eri"),
          new NamedStar("Ankaa", 99, 0, "alf", 0, "Phe"),
          new NamedStar("Anser", 7405, 0, "alf", 0, "Vul"),
          new NamedStar("Antares", 6134, 0, "alf", 0, "Sco"),
          new NamedStar("Arcturus", 5340, 0, "alf", 0, "Boo"),
          new NamedStar("Arkab", 7337, 0, "bet", 0, "Sgr"),
          new NamedStar("Arneb", 1865, 0, "alf", 0, "Lep"),
          new NamedStar("Arrakis", 6369, 0, "mu.", 0, "Dra"),
          new NamedStar("Ascella", 7194, 0, "zet", 0, "Sgr"),
          new NamedStar("Asellus Australis", 3461, 0, "del", 0, "Cnc"),
          new NamedStar("Asellus Borealis", 3449, 0, "gam", 0, "Cnc"),
          new NamedStar("Asmidiske", 3045, 0, "ksi", 0, "Pup"),
          new NamedStar("Atik", 1203, 0, "zet", 0, "Per"),
          new NamedStar("Atria", 6217, 0, "alf", 0, "TrA"),
          new NamedStar("Auva", 4910, 0, "del", 0, "Vir"),
          new NamedStar("Avior", 3307, 0, "eps", 0, "Car"),
          new NamedStar("Azha", 874, 0, "eta", 0, "Eri"),
          new NamedStar("Baham", 8450, 0, "the", 0, "Peg"),
          new NamedStar("Baten Kaitos", 539, 0, "zet", 0, "Cet"),
          new NamedStar("Beid", 818, 1, null, 0, "Eri"),
          new NamedStar("Bellatrix", 1790, 0, "gam", 0, "Ori"),
          new NamedStar("Betelgeuse", 2061, 0, "alf", 0, "Ori"),
          new NamedStar("Botein", 951, 0, "del", 0, "Ari"),
          new NamedStar("Canopus", 2326, 0, "alf", 0, "Car"),
          new NamedStar("Capella", 1708, 0, "alf", 0, "Aur"),
          new NamedStar("Caph", 21, 0, "bet", 0, "Cas"),
          new NamedStar("Castor", 2890, 0, "alf", 0, "Gem"),
          new NamedStar("Celbalrai", 6603, 0, "bet", 0, "Oph"),
          new NamedStar("Chara", 4785, 0, "bet", 0, "CVn"),
          new NamedStar("Chort", 4359, 0, "the", 0, "Leo"),
          new NamedStar("Cor Caroli", 4914, 0, "alf", 0, "CVn"),
          new NamedStar("Cujam", 6117, 0, "ome", 0, "Her"),
          new NamedStar("Cursa", 1666, 0, "bet", 0, "Eri"),
          new NamedStar("Dabih", 7776, 0, "bet", 0, "Cap"),
          new NamedStar("Deneb", 7924, 0, "alf", 0, "Cyg"),
          new NamedStar("Deneb Algiedi", 8322, 0, "del", 0, "Cap"),
          new NamedStar("Denebola", 4534, 0, "bet", 0, "Leo"),
          new NamedStar("Diadem", 4968, 0, "alf", 0, "Com"),
          new NamedStar("Diphda", 188, 0, "bet", 0, "Cet"),
          new NamedStar("Dnoces", 3569, 0, "iot", 0, "UMa"),
          new NamedStar("Dschubba", 5953, 0, "del", 0, "Sco"),
          new NamedStar("Dubhe", 4301, 0, "alf", 0, "UMa"),
          new NamedStar("Dziban", 6636, 0, "psi", 0, "Dra"),
          new NamedStar("Edasich", 5744, 0, "iot", 0, "Dra"),
          new NamedStar("El Nath", 1791, 0, "bet", 0, "Tau"),
          new NamedStar("Eltanin", 6705, 0, "gam", 0, "Dra"),
          new NamedStar("Enif", 8308, 0, "eps", 0, "Peg"),
          new NamedStar("Fomalhaut", 8728, 0, "alf", 0, "PsA"),
          new NamedStar("Fornacis", 963, 0, "alf", 0, "For"),
          new NamedStar("Furud", 2282, 0, "zet", 0, "CMa"),
          new NamedStar("Gacrux", 4763, 0, "gam", 0, "Cru"),
          new NamedStar("Giauzar", 4434, 0, "lam", 0, "Dra"),
          new NamedStar("Giedi", 7747, 0, "alf", 0, "Cap"),
          new NamedStar("Gienah", 4662, 0, "gam", 0, "Crv"),
          new NamedStar("Gomeisa", 2845, 0, "bet", 0, "CMi"),
          new NamedStar("Graffias", 5984, 0, "bet", 0, "Sco"),
          new NamedStar("Grumium", 6688, 0, "ksi", 0, "Dra"),
          new NamedStar("Hadar ", 5267, 0, "bet", 0, "Cen"),
          new NamedStar("Hamal", 617, 0, "alf", 0, "Ari"),
          new NamedStar("Heze", 5107, 0, "zet", 0, "Vir"),
          new NamedStar("Homam", 8634, 0, "zet", 0, "Peg"),
          new NamedStar("Izar", 5506, 0, "eps", 0, "Boo"),
          new NamedStar("Jabbah", 6026, 0, "nu.", 0, "Sco"),
          new NamedStar("Kaffaljidhm", 804, 0, "gam", 0, "Cet"),
          new NamedStar("Kaus Australis", 6879, 0, "eps", 0, "Sgr"),
          new NamedStar("Kaus Borealis", 6913, 0, "lam", 0, "Sgr"),
          new NamedStar("Kaus Media", 6859, 0, "del", 0, "Sgr"),
          new NamedStar("Keid", 1325, 0, "omi02", 0, "Eri"),
          new NamedStar("Kekwan", 5576, 0, "kap", 0, "Cen"),
          new NamedStar("Kitalpha", 8131, 0, "alf", 0, "Equ"),
          new NamedStar("Kochab", 5563, 0, "bet", 0, "UMi"),
          new NamedStar("Kornephoros", 6148, 0, "bet", 0, "Her"),
          new NamedStar("Kraz", 4786, 0, "bet", 0, "Crv"),
          new NamedStar("Kurah", 8417, 0, "ksi", 0, "Cep"),
          new NamedStar("Lesuth", 6508, 0, "ups", 0, "Sco"),
          new NamedStar("Maasym", 6009, 0, "kap", 0, "Her"),
          new NamedStar("Maaz", 1605, 0, "eps", 0, "Aur"),
          new NamedStar("Marfik", 6149, 0, "lam", 0, "Oph"),
          new NamedStar("Markab", 8781, 0, "alf", 0, "Peg"),
          new NamedStar("Matar", 8650, 0, "eta", 0, "Peg"),
          new NamedStar("Mebsuta", 2473, 0, "eps", 0, "Gem"),
          new NamedStar("Megrez", 4660, 0, "del", 0, "UMa"),
          new NamedStar("Meissa", 1879, 0, "lam", 0, "Ori"),
          new NamedStar("Mekbuda", 2650, 0, "zet", 0, "Gem"),
          new NamedStar("Menkalinan", 2088, 0, "bet", 0, "Aur"),
          new NamedStar("Menkar", 911, 0, "alf", 0, "Cet"),
          new NamedStar("Menkent", 5288, 0, "the", 0, "Cen"),
          new NamedStar("Menkib", 1228, 0, "ksi", 0, "Per"),
          new NamedStar("Merak", 4295, 0, "bet", 0, "UMa"),
          new NamedStar("Mesarthim", 546, 0, "gam", 0, "Ari"),
          new NamedStar("Miaplacidus", 3685, 0, "bet", 0, "Car"),
          new NamedStar("Mimosa", 4853, 0, "bet", 0, "Cru"),
          new NamedStar("Minhar al Shuja", 3418, 0, "sig", 0, "Hya"),
          new NamedStar("Minkar", 4630, 0, "eps", 0, "Crv"),
          new NamedStar("Mintaka", 1851, 0, "del", 0, "Ori"),
          new NamedStar("Mira", 681, 0, "omi", 0, "Cet"),
          new NamedStar("Mirach", 337, 0, "bet", 0, "And"),
          new NamedStar("Mirfak", 1017, 0, "alf", 0, "Per"),
          new NamedStar("Mirzam", 2294, 0, "bet", 0, "CMa"),
          new NamedStar("Mizar", 5054, 0, "zet", 0, "UMa"),
          new NamedStar("Mothallah", 544, 0, "alf", 0, "Tri"),
          new NamedStar("Muhlifain", 4819, 0, "gam", 0, "Cen"),
          new NamedStar("Muliphein", 2657, 0, "gam", 0, "CMa"),
          new NamedStar("Mululizu", 5586, 0, "del", 0, "Lib"),
          new NamedStar("Muphrid", 5235, 0, "eta", 0, "Boo"),
          new NamedStar("Muscida", 3323, 0, "omi", 0, "UMa"),
          new NamedStar("Nair Saif", 1899, 0, "iot", 0, "Ori"),
          new NamedStar("Naos", 3165, 0, "zet", 0, "Pup"),
          new NamedStar("Nashira", 8278, 0, "gam", 0, "Cap"),
          new NamedStar("Nasl", 6746, 0, "gam", 0, "Sgr"),
          new NamedStar("Navi", 542, 0, "eps", 0, "Cas"),
          new NamedStar("Nekkar", 5602, 0, "bet", 0, "Boo"),
          new NamedStar("Nihal", 1829, 0, "bet", 0, "Lep"),
          new NamedStar("Nunki", 7121, 0, "sig", 0, "Sgr"),
          new NamedStar("Nusakan", 5747, 0, "bet", 0, "CrB"),
          new NamedStar("Peacock", 7790, 0, "alf", 0, "Pav"),
          new NamedStar("Phact", 1956, 0, "alf", 0, "Col"),
          new NamedStar("Phad", 4554, 0, "gam", 0, "UMa"),
          new NamedStar("Pherkad", 5735, 0, "gam", 0, "UMi"),
          new NamedStar("Polaris", 424, 0, "alf", 0, "UMi"),
          new NamedStar("Polaris Australis", 7228, 0, "sig", 0, "Oct"),
          new NamedStar("Pollux", 2990, 0, "bet", 0, "Gem"),
          new NamedStar("Porrima", 4825, 0, "gam", 0, "Vir"),
          new NamedStar("Praecipua", 4247, 46, null, 0, "LMi"),
          new NamedStar("Prijipati", 2077, 0, "del", 0, "Aur"),
          new NamedStar("Procyon", 2943, 0, "alf", 0, "CMi"),
          new NamedStar("Propus", 2216, 0, "eta", 0, "Gem"),
          new NamedStar("Rana", 1136, 0, "del", 0, "Eri"),
          new NamedStar("Rasalas", 3905, 0, "mu.", 0, "Leo"),
          new NamedStar("Rasalgethi", 6406, 0, "alf", 0, "Her"),
          new NamedStar("Rasalhague", 6556, 0, "alf", 0, "Oph"),
          new NamedStar("Rastaban", 6536, 0, "bet", 0, "Dra"),
          new NamedStar("Regor", 3207, 1, null, 0, "Vel"),
          new NamedStar("Regulus", 3982, 0, "alf", 0, "Leo"),
          new NamedStar("Rigel", 1713, 0, "bet", 0, "Ori"),
          new NamedStar("Rotanev", 7882, 0, "bet", 0, "Del"),
          new NamedStar("Rukbah", 403, 0, "del", 0, "Cas"),
          new NamedStar("Rukbat", 7348, 0, "alf", 0, "Sgr"),
          new NamedStar("Sabik", 6378, 0, "eta", 0, "Oph"),
          new NamedStar("Sadachbia", 8518, 0, "gam", 0, "Aqr"),
          new NamedStar("Sadalbari", 8684, 0, "mu.", 0, "Peg"),
          new NamedStar("Sadalmelik", 8414, 0, "alf", 0, "Aqr"),
          new NamedStar("Sadalsuud", 8232, 0, "bet", 0, "Aqr"),
          new NamedStar("Sadr", 7796, 0, "gam", 0, "Cyg"),
          new NamedStar("Saiph", 2004, 0, "kap", 0, "Ori"),
          new NamedStar("Sargas", 6553, 0, "the", 0, "Sco"),
          new NamedStar("Sarin", 6410, 0, "del", 0, "Her"),
          new NamedStar("Scheat", 8775, 0, "bet", 0, "Peg"),
          new NamedStar("Schedar", 168, 0, "alf", 0, "Cas"),
          new NamedStar("Schemali", 74, 0, "iot", 0, "Cet"),
          new NamedStar("Scutulum", 3699, 0, "iot", 0, "Car"),
          new NamedStar("Seginus", 5435, 0, "gam", 0, "Boo"),
          new NamedStar("Sham", 7479, 0, "alf", 0, "Sge"),
          new NamedStar("Shaula", 6527, 0, "lam", 0, "Sco"),
          new NamedStar("Shelyak", 7106, 0, "bet", 0, "Lyr"),
          new NamedStar("Sheratan", 553, 0, "bet", 0, "Ari"),
          new NamedStar("Sirius", 2491, 0, "alf", 0, "CMa"),
          new NamedStar("Situla", 8850, 0, "chi", 0, "Aqr"),
          new NamedStar("Skat", 8709, 0, "del", 0, "Aqr"),
          new NamedStar("Spica", 5056, 0, "alf", 0, "Vir"),
          new NamedStar("Sualocin", 7906, 0, "alf", 0, "Del"),
          new NamedStar("Suhail", 3634, 0, "lam", 0, "Vel"),
          new NamedStar("Sulaphat", 7178, 0, "gam", 0, "Lyr"),
          new NamedStar("Syrma", 5338, 0, "iot", 0, "Vir"),
          new NamedStar("Talitha Australis", 3594, 0, "kap", 0, "UMa"),
          new NamedStar("Tania Australis", 4069, 0, "mu.", 0, "UMa"),
          new NamedStar("Tania Borealis", 4033, 0, "lam", 0, "UMa"),
          new NamedStar("Tarazed", 7525, 0, "gam", 0, "Aql"),
          new NamedStar("Tarf", 3249, 0, "bet", 0, "Cnc"),
          new NamedStar("Tchou", 6510, 0, "alf", 0, "Ara"),
          new NamedStar("Tegmine", 3176, 0, "mu.", 0, "Cnc"),
          new NamedStar("Tejat", 2286, 0, "mu.", 0, "Gem"),
          new NamedStar("Thabit", 1855, 0, "ups", 0, "Ori"),
          new NamedStar("Thuban", 5291, 0, "alf", 0, "Dra"),
          new NamedStar("Tsih", 264, 0, "gam", 0, "Cas"),
          new NamedStar("Tsze", 2056, 0, "lam", 0, "Col"),
          new NamedStar("Tyl", 7582, 0, "eps", 0, "Dra"),
          new NamedStar("Ukdah", 3297, 1, null, 0, "Hya"),
          new NamedStar("Unukalhai", 5854, 0, "alf", 0, "Ser"),
          new NamedStar("Vega", 7001, 0, "alf", 0, "Lyr"),
          new NamedStar("Vindemiatrix", 4932, 0, "eps", 0, "Vir"),
          new NamedStar("Wasat", 2777, 0, "del", 0, "Gem"),
          new NamedStar("Wazn", 2040, 0, "bet", 0, "Col"),
          new NamedStar("Wezen", 2693, 0, "del", 0, "CMa"),
          new NamedStar("Yed Posterior", 6075, 0, "eps", 0, "Oph"),
          new NamedStar("Yed Prior", 6056, 0, "del", 0, "Oph"),
          new NamedStar("Yildun", 6789, 0, "del", 0, "UMi"),
          new NamedStar("Zaniah", 4689, 0, "eta", 0, "Vir"),
          new NamedStar("Zaurac", 1231, 0, "gam", 0, "Eri"),
          new NamedStar("Zibal", 984, 0, "zet", 0, "Eri"),
          new NamedStar("Zosma", 4357, 0, "del", 0, "Leo"),
          new NamedStar("Zubenelgenubi", 5530, 0, "alf", 0, "Lib"),
          new NamedStar("Zubenelhakrabi", 5787, 0, "gam", 0, "Lib"),
          new NamedStar("Zubeneshamali", 5685, 0, "bet", 0, "Lib")
};

        //create HR to NamedStar lookup
        foreach (var ns in Stars) {
          // The indexer is used rather than Add, so a repeated HR number overwrites the earlier
          // entry instead of throwing. Alwaid and Rastaban both carry 6536, so a lookup of 6536
          // returns Rastaban, the later row. Alcyone's HR number of 0 is stored under key 0. The
          // short key widens to int on its own.
          HrDesignationToStar[ns.HrDesignation] = ns;
        }
      }
    }
  }


  /// <summary>
  /// One named star, with public mutable fields; one constructor takes catalogue numbers and codes,
  /// and another takes only a position.
  /// </summary>
  public class NamedStar {
    /// <summary>
    /// Name text is kept as written, trailing spaces included, so an exact string comparison must
    /// use the same text.
    /// </summary>
    public string Name;
    /// <summary>
    /// Zero when no HR number was given, as in the Alcyone row and with the position-only
    /// constructor; zero is also a valid dictionary key in HrDesignationToStar.
    /// </summary>
    public short HrDesignation;
    /// <summary>
    /// Zero when the star has no Flamsteed number; in the table it is non-zero only in rows whose
    /// Bayer code is null.
    /// </summary>
    public short FlamsteedNumber;
    /// <summary>
    /// Lowercase Greek-letter code such as "alf" or "bet", sometimes with a numeric suffix such as
    /// "tau02"; null when the row identifies the star by Flamsteed number instead.
    /// </summary>
    public string BayerLetterAbbrevLower;
    /// <summary>
    /// Zero in every table row; the constructor stores it without checking it against any digits in
    /// the Bayer code.
    /// </summary>
    public byte BayerSuperscript;
    /// <summary>
    /// Holds whatever string the constructor receives, without any lowercasing; the table passes
    /// mixed-case codes such as "CMa", which match ConstellationName.AbbrevWithCase rather than
    /// AbbrevLower.
    /// </summary>
    public string ConstellationAbbrevLower;


    /// <summary>
    /// Short form that chains to the full constructor, leaving FlamsteedNumber and BayerSuperscript
    /// at 0 and the Bayer and constellation codes null; RaDegs and DecDegs stay at 0.0.
    /// </summary>
    public NamedStar(string name, short hrDesignation) : this(name, hrDesignation, 0, null, 0, null) { }

    /// <summary>
    /// J2000 position in degrees (StarNames' table), for stars named without catalogue numbers.
    /// </summary>
    public double RaDegs, DecDegs;

    /// <summary>
    /// Position-only form, which does not chain to another constructor, so HrDesignation,
    /// FlamsteedNumber and BayerSuperscript stay 0 and the code strings stay null.
    /// </summary>
    public NamedStar(string name, double raDegs, double decDegs) {
      // Only Name is set alongside the coordinates; the other two constructors never set RaDegs or
      // DecDegs, so 0.0, 0.0 there cannot be told from a real position at those values.
      Name = name;
      // Stored as passed, with no range check or wrapping into 0 to 360.
      RaDegs = raDegs;
      // Stored as passed, with no check that it lies within -90 to 90.
      DecDegs = decDegs;
    }

    /// <summary>
    /// Full constructor used by every row in the table; it copies each argument into its field
    /// without any check, lowercasing or trimming.
    /// </summary>
    public NamedStar(string name, short hrDesignation, byte flamsteedNumber, string bayerLetter, byte bayerSuperscript, string constellationAbbrevLower) {
      // A null or empty name is accepted and stored.
      Name = name;
      // Zero is accepted and stored like any other HR number.
      HrDesignation = hrDesignation;
      // Zero here stands for no Flamsteed number.
      FlamsteedNumber = flamsteedNumber;
      // The parameter name drops the "AbbrevLower" suffix of the field, but the string is copied
      // unchanged, null included.
      BayerLetterAbbrevLower = bayerLetter;
      // Stored as given; no check ties it to the Bayer code.
      BayerSuperscript = bayerSuperscript;
      // Copied unchanged, so the case of each stored code is whatever the caller passed.
      ConstellationAbbrevLower = constellationAbbrevLower;
    }
  }
}
