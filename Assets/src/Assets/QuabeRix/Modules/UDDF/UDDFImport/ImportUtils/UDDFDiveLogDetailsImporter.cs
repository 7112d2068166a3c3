/*
 * Converts one UDDF dive, along with the parsed UDDF document and any data the dive references,
 * into a DiveLogDetails record for the dive log. UddfToDiveDetails creates the record and passes
 * it through a fixed series of private steps. Each step fills one group of fields (summary, site,
 * buddies, notes, environment, tank pressures, gear, problems) from the dive and from the
 * document's reference sections, which are matched through the dive's links. The site step also
 * has a side effect: a site with an address and coordinates is saved through the repository in the
 * static field, or through a fallback repository when that field is unset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Extensions;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMaps.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using DiveLogModels;
using CalraTo;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils {
  /// <summary>
  /// The repository field below is the only shared state; every other member works only on its
  /// arguments.
  /// </summary>
  public static class UDDFDiveLogDetailsImporter {
    /// <summary>
    /// The dive site repository the app holds (Main sets it), so an imported site is in its list at once.
    /// </summary>
    public static DiveSiteRepository DiveSiteRepository;

    /// <summary>
    /// Each Set step returns the same instance it was given, while PopulateDiveDetailsTankPressures
    /// fills the record in place. SetDiveLocation runs early and may write to the dive site store,
    /// so an exception in a later step can leave an imported site saved with no finished record.
    /// </summary>
    public static DiveLogDetails UddfToDiveDetails(string logId, uddf uddf,
        diveType dive, UDDFReferencedDiveData.ReferencedUDDFDiveData referencedUddfDiveData) {
      DiveLogDetails details = new(logId);

      details = SetDiveSummary(details, dive, referencedUddfDiveData);
      details = SetDiveLocation(details, uddf, dive);
      details = SetDiveBuddy(details, uddf, dive);
      details = SetDiveNotes(details, dive);

      details = SetEnvironmentDetails(details, uddf, dive);
      PopulateDiveDetailsTankPressures(dive, dive.samples, details);
      details = SetDiveGear(details, uddf, dive);
      details = SetDiveProblems(details, uddf, dive);
      return details;
    }

    private static DiveLogDetails SetDiveSummary(DiveLogDetails details, diveType dive,
        UDDFReferencedDiveData.ReferencedUDDFDiveData referencedUddfDiveData) {
      details.DiveNumber = UDDFImportXMLHelper.CreateNode(
          dive.informationbeforedive.divenumber);
      details.DiveDate = dive.informationbeforedive.datetime;
      details.DateAndTime = UDDFImportXMLHelper.CreateNode(
          dive.informationbeforedive.datetime.ToString("O"));
      // Invariant culture keeps a dot as the decimal separator, e.g. 18.5 stays "18.5" rather than
      // "18,5" under a comma-decimal locale.
      details.Depth = dive.informationafterdive.greatestdepth.ToString(
          CultureInfo.InvariantCulture);
      // The serial number stays null when no referenced data or no dive computer came with the
      // dive.
      details.SerialNumber = referencedUddfDiveData?.diveComputer?.serialnumber;
      return details;
    }

    private static DiveLogDetails SetDiveLocation(DiveLogDetails details, uddf uddf, diveType dive) {
      // Only the first site matched through the dive's links is used; with no match the record
      // gets no location.
      siteType[] sites = UDDFImportLinkMatcher.MatchLinkToReferenceData(
          dive.informationbeforedive?.link, uddf?.divesite?.site);
      if (sites.Length == 0) {
        return details;
      }
      siteType site = sites.First();

      // Attempt to bind referenced latitude longitude coordinates to existing Dive Sites in main
      //  database.

      if (site?.geography is null) {
        return details;
      }

      string siteLocation = site.geography?.location ?? "";
      details.Location = UDDFImportXMLHelper.CreateNode(siteLocation);

      // Without an address the site is treated as a name only. The name is stored as Site unless
      // it repeats the location text, so the same string is not shown twice.
      if (site.geography.address is null) {
        string siteName = site.name ?? "";
        if (siteName != details.Location.Value) {
          details.Site = UDDFImportXMLHelper.CreateNode(siteName);
        }
      }
      else {
        // Coordinates are needed for both the saved site and the waypoint, so a site with an
        // address but a missing latitude or longitude sets only Location.
        if (!site.geography.latitudeSpecified || !site.geography.longitudeSpecified) {
          return details;
        }

        GeolocationSite diveSite = CreateDiveSiteFromSiteType(site);

        InsertDiveSiteIntoTable(diveSite);

        MapWaypoint mapWaypoint = new(diveSite);
        details.GnssEntryLocation.Value =
          MapWaypointSerializer.ConvertMapWaypointToString(mapWaypoint);
      }

      return details;
    }

    private static GeolocationSite CreateDiveSiteFromSiteType(siteType siteType) {
      // The UDDF site id is reused as the key, so importing the same file again finds the existing
      // site instead of adding a copy; a site with no id gets a fresh id on every import.
      GeolocationSite diveSite = new() {
        UniqueId = siteType.id ?? GeolocationSiteUtil.CreateUniqueGeoSiteId(),
        Name = siteType.name ?? "",
        Location = "",
        Region = siteType.geography.address.province ?? "",
        Country = siteType.geography.address.country ?? "",
      };

      // A latitude or longitude that does not parse as an invariant-culture number leaves that
      // coordinate at the GeolocationSite default, and the geohash below is still computed from
      // it.
      if (double.TryParse(siteType.geography.latitude, NumberStyles.Float,
            CultureInfo.InvariantCulture, out double latitude)) {
        diveSite.Latitude = latitude;
      }

      if (double.TryParse(siteType.geography.longitude, NumberStyles.Float,
            CultureInfo.InvariantCulture, out double longitude)) {
        diveSite.Longitude = longitude;
      }

      diveSite.GeoHash = GeoHasher.Encode(
          diveSite.Latitude, diveSite.Longitude, 7);

      return diveSite;
    }

    private static void InsertDiveSiteIntoTable(GeolocationSite diveSite) {
      // When the shared repository is unset, a separate repository over the user dive site
      // database is created for this call only.
      DiveSiteRepository diveSiteRepo = DiveSiteRepository ?? new(DiveSiteDBFactory.CreateUserDiveSiteDB(),
          null, null);

      // A site whose id already exists is left unchanged; only unknown ids are inserted.
      if (diveSiteRepo.GetDiveSiteWithID(diveSite.UniqueId) is null) {
        diveSiteRepo.InsertOrUpdateDiveSite(diveSite);
      }
    }

    private static DiveLogDetails SetDiveBuddy(DiveLogDetails details, uddf uddf, diveType dive) {
      string[] buddies = UDDFImportLinkMatcher
        .MatchLinkToReferenceData(
            dive.informationbeforedive.link, uddf.diver?.buddy)
        .Select(buddy => (buddy.personal.firstname + " " + buddy.personal.lastname).Trim())
        .ToArray();
      details.Buddy = UDDFImportXMLHelper.CreateNode(string.Join(",", buddies));

      return details;
    }

    private static DiveLogDetails SetDiveNotes(DiveLogDetails details, diveType dive) {
      // Notes entries may be strings or links; only strings are searched for keys.
      object[] notes = dive.informationafterdive.notes ?? Array.Empty<string>();

      // Notes carrying one of the UDDF note keys are split into the summary, environment,
      // gas, gear and issue notes of the dive details.
      List<string> matchedKeys = [
        UDDFNoteKeys.UDDFSummaryKey,
        UDDFNoteKeys.UDDFEnvironmentKey,
        UDDFNoteKeys.UDDFGasKey,
        UDDFNoteKeys.UDDFGearKey,
        UDDFNoteKeys.UDDFIssuesKey,
      ];
      Dictionary<string, string> matchedVals = [];
      // Every key starts empty, so after any match a key that was never found still writes an
      // empty field.
      for (int i = 0; i < matchedKeys.Count; i++) {
        matchedVals.Add(matchedKeys[i], "");
      }

      bool didMatchKey = false;

      foreach (object entry in notes) {
        if (entry is string note) {

          foreach (string key in matchedKeys) {
            // Splitting a note that contains the key gives at least two parts, and part 1 is kept:
            // the text after the first occurrence of the key and before any second one. For
            // "<summary key>Calm dive" the summary becomes "Calm dive". That text can include
            // later keys from the same note, and a later note with the same key overwrites the
            // earlier value.
            if (note.Contains(key)) {
              string[] valNoteOption = note.Split(new string[]{
                key},
                StringSplitOptions.None);
              if (valNoteOption.Length <= 0) {
                continue;
              }
              didMatchKey = true;
              matchedVals[key] = valNoteOption[1];
            }
          }
        }
      }

      // When no note holds a key, all entries are joined as they stand into Notes, and the split
      // note fields are left unset.
      if (!didMatchKey) {
        details.Notes = UDDFImportXMLHelper.CreateNode(CreateNotes(notes));
        return details;
      }

      details.Notes = UDDFImportXMLHelper.CreateNode(matchedVals[UDDFNoteKeys.UDDFSummaryKey]);
      details.EnvironmentNotes = UDDFImportXMLHelper.CreateNode(
        matchedVals[UDDFNoteKeys.UDDFEnvironmentKey]);
      details.GasNotes = UDDFImportXMLHelper.CreateNode(
        matchedVals[UDDFNoteKeys.UDDFGasKey]);
      details.GearNotes = UDDFImportXMLHelper.CreateNode(
        matchedVals[UDDFNoteKeys.UDDFGearKey]);
      details.IssueNotes = UDDFImportXMLHelper.CreateNode(
        matchedVals[UDDFNoteKeys.UDDFIssuesKey]);
      return details;
    }

    private static string CreateNotes(object[] notes) {
      StringBuilder notesStringBuilder = new();

      foreach (object entry in notes) {
        if (entry is string note) {
          notesStringBuilder.Append(note);
        }
        // A link is written as an inline link tag holding its ref, so the reference survives in
        // the note text. Entries of other types are dropped, and entries are appended with no
        // separator.
        if (entry is linkType linkType) {
          notesStringBuilder.Append("<link=\"" + linkType.@ref + "\" />");
        }
      }

      return notesStringBuilder.ToString();
    }

    private static DiveLogDetails SetEnvironmentDetails(DiveLogDetails details, uddf uddf,
        diveType dive) {
      // Environment and visibility come from the document's first site, not from the site linked
      // to this dive as in SetDiveLocation; with no sites, an empty siteType is used.
      siteType site = uddf?.divesite?.site?.First() ?? new siteType();

      details.Platform = UDDFImportXMLHelper.ConvertToNode(UDDFConversionDicts.UddfPlatformDict,
          dive.informationbeforedive.platform);
      details.Environment = UDDFImportXMLHelper.ConvertToNode(
          UDDFConversionDicts.UddfEnvironmentDict,
          site.environment);

      // An air temperature of exactly 0 is read as not recorded and gives an empty string. Any
      // other value goes through KelvinToCelcius and is rounded to one decimal, formatted in the
      // current culture.
      string airtemp = (dive.informationbeforedive.airtemperature != 0.0f) ?
          Math.Round(dive.informationbeforedive.airtemperature
            .KelvinToCelcius(), 1).ToString() : string.Empty;
      details.AirTemperature = UDDFImportXMLHelper.CreateNode(airtemp);
      details.Visibility = UDDFImportXMLHelper.CreateNode(
          CreateVisibilityString(dive, site));

      return details;
    }

    private static DiveLogDetails SetDiveGear(DiveLogDetails details, uddf uddf, diveType dive) {
      // With no linked suit, an empty suitType lets the dress lookup run on its default suit type.
      suitType suit = UDDFImportLinkMatcher.MatchLinkToReferencedData(
          dive.informationbeforedive.link, uddf.diver?.owner?.equipment?.suit)
        ?? new suitType();

      details.Dress = UDDFImportXMLHelper.ConvertToNode(UDDFConversionDicts.UddfDressDict,
          suit.suittype);
      details.Apparatus = UDDFImportXMLHelper.ConvertToNode(
          UDDFConversionDicts.UddfApparatusDict,
          dive.informationbeforedive.apparatus);

      // A missing tank list becomes an empty one, which gives an empty size string.
      tankdataType[] tanks = dive.tankdata ?? Array.Empty<tankdataType>();
      details.TankSize = UDDFImportXMLHelper.CreateNode(CreateTankSizesString(tanks));

      details.Weight = UDDFImportXMLHelper.CreateWeight(dive.informationbeforedive);

      return details;
    }

    private static DiveLogDetails SetDiveProblems(DiveLogDetails details, uddf uddf, diveType dive) {
      details.ThermalComfort = UDDFImportXMLHelper.ConvertToNode(
          UDDFConversionDicts.UddfThermalComfortDict,
          dive.informationafterdive.thermalcomfort);
      details.Workload = UDDFImportXMLHelper.ConvertToNode(
          UDDFConversionDicts.UddfWorkloadDict,
          dive.informationafterdive.workload);
      details.Problems = UDDFImportXMLHelper.ConvertToNode(
          UDDFConversionDicts.UddfProblemsDict,
          dive.informationafterdive.problems);
      details.Malfunctions = UDDFImportXMLHelper.ConvertToNode(
          UDDFConversionDicts.UddfMalfunctionsDict,
          dive.informationafterdive.equipmentmalfunction);
      // Symptoms records only whether any symptom entry exists, as "Yes", and never the symptoms
      // themselves.
      details.Symptoms = UDDFImportXMLHelper.CreateNode(
          dive.informationafterdive.anysymptoms != null
          && dive.informationafterdive.anysymptoms.Any() ? "Yes" : "");

      return details;
    }

    private static void PopulateDiveDetailsTankPressures(diveType dive, waypointType[] waypoints,
        DiveLogDetails details) {
      // Only the first four tanks are read. A missing tank yields an empty tankdataType, whose
      // unset pressures are passed on to the conversion.
      tankdataType[] tanks = dive.tankdata;

      details.Tank1PressureStart = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(0, tanks).tankpressurebegin);
      details.Tank2PressureStart = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(1, tanks).tankpressurebegin);
      details.Tank3PressureStart = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(2, tanks).tankpressurebegin);
      details.Tank4PressureStart = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(3, tanks).tankpressurebegin);

      details.Tank1PressureEnd = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(0, tanks).tankpressureend);
      details.Tank2PressureEnd = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(1, tanks).tankpressureend);
      details.Tank3PressureEnd = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(2, tanks).tankpressureend);
      details.Tank4PressureEnd = UDDFImportXMLHelper.CreatePsiNodeFromPascal(
          GetTankIndex(3, tanks).tankpressureend);
    }

    /// <summary>
    /// A null array returns a fresh empty tankdataType; otherwise a fresh empty one is supplied as
    /// the default to TryGetValueWithDefault.
    /// </summary>
    private static tankdataType GetTankIndex(int index, tankdataType[] tanks) {
      if (tanks == null) {
        return new tankdataType();
      }

      return tanks.TryGetValueWithDefault(index,
          new tankdataType());
    }

    private static string CreateVisibilityString(diveType dive, siteType siteType) {
      float avg = siteType?.sitedata?.averagevisibility ?? 0f;
      float max = siteType?.sitedata?.maximumvisibility ?? 0f;
      float min = siteType?.sitedata?.minimumvisibility ?? 0f;

      // All three site values at 0 count as no site visibility data, and the dive's own visibility
      // text is then used if specified.
      if (avg == 0f && max == 0f && min == 0f) {
        if (dive.informationafterdive.visibilitySpecified) {
          return dive.informationafterdive.visibility;
        }

        return string.Empty;
      }

      // For example, min 5, max 15 and avg 10 give "5-15(10)"; a value missing from the site data
      // shows as 0.
      return $"{min}-{max}({avg})";
    }

    private static string CreateTankSizesString(tankdataType[] tanks) {
      if (tanks == null || tanks.Length == 0) {
        return string.Empty;
      }

      // Tanks without a specified volume are skipped. For example, volumes 12 and 15 plus one
      // unspecified tank give "12, 15".
      float[] sizes = [.. tanks
        .Where(tank => tank.tankvolumeSpecified)
        .Select(tank => tank.tankvolume),];

      if (!sizes.Any()) {
        return string.Empty;
      }

      return string.Join(", ", sizes);
    }
  }
}
