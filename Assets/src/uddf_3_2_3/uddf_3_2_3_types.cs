// The UDDF 3.2.3 classes that uddf_3_2_3.cs lacks and the import and export call: element and attribute names as in the UDDF 3.2.3 schema.
using System;
using System.Xml.Serialization;

namespace uddf_3_2_3
{
    /// <summary>
    /// Target namespace shared by every type below, so XmlSerializer reads and writes all elements
    /// in it; elements in any other namespace are skipped on reading.
    /// </summary>
    internal static class UddfNamespace
    {
        public const string Value = "http://www.streit.cc/uddf/3.2/";
    }

    /// <summary>
    /// Root element uddf. Each property becomes a child element named after it, and a null one is
    /// left out on writing.
    /// </summary>
    [XmlRoot("uddf", Namespace = UddfNamespace.Value, IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class uddf
    {
        public generator generator { get; set; }
        public diver diver { get; set; }
        public divesite divesite { get; set; }
        /// <summary>
        /// Written as a gasdefinitions element wrapping one mix element per array entry;
        /// profiledata wraps repetitiongroup entries the same way.
        /// </summary>
        [XmlArrayItem("mix", IsNullable = false)]
        public mixType[] gasdefinitions { get; set; }
        public uddfDecomodel decomodel { get; set; }
        [XmlArrayItem("repetitiongroup", IsNullable = false)]
        public repetitiongroupType[] profiledata { get; set; }
        public tablegeneration tablegeneration { get; set; }
        /// <summary>
        /// The version attribute on the root element.
        /// </summary>
        [XmlAttribute]
        public string version { get; set; }
    }

    /// <summary>
    /// Base of every type that carries an id attribute; the attribute is typed xs:ID so that links
    /// can point at it.
    /// </summary>
    [XmlType(Namespace = UddfNamespace.Value)]
    public class ID_TYPE
    {
        [XmlAttribute(DataType = "ID")]
        public string id { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class linkType
    {
        /// <summary>
        /// Written as the ref attribute, and the @ lets the C# keyword serve as the property name.
        /// Its value names the id of another element and is typed xs:IDREF.
        /// </summary>
        [XmlAttribute(DataType = "IDREF")]
        public string @ref { get; set; }
    }

    /// <summary>
    /// AnonymousType marks the type as declared inline in its parent element's schema; it is
    /// written under the property name generator.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class generator
    {
        public string name { get; set; }
        public generatorType type { get; set; }
        /// <summary>
        /// Each Specified flag follows the XmlSerializer convention: when the flag is false the
        /// value is left out on writing, and reading sets it true when the element is present.
        /// </summary>
        [XmlIgnore]
        public bool typeSpecified { get; set; }
        public manufacturerType manufacturer { get; set; }
        public string version { get; set; }
        /// <summary>
        /// Written as xs:dateTime, and only when datetimeSpecified is set.
        /// </summary>
        public DateTime datetime { get; set; }
        [XmlIgnore]
        public bool datetimeSpecified { get; set; }
    }

    /// <summary>
    /// Member names are written as they stand, so the XML values are converter, divecomputer and
    /// logbook.
    /// </summary>
    public enum generatorType { converter, divecomputer, logbook }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class manufacturerType : ID_TYPE
    {
        public string name { get; set; }
        public addressType address { get; set; }
        public contactType contact { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class addressType
    {
        public string street { get; set; }
        public string city { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
        public string province { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class contactType
    {
        /// <summary>
        /// XmlElement on an array writes one repeated element per entry with no wrapper; the same
        /// holds for phone, fax, email and homepage.
        /// </summary>
        [XmlElement("language")]
        public string[] language { get; set; }
        [XmlElement("phone")]
        public string[] phone { get; set; }
        [XmlElement("fax")]
        public string[] fax { get; set; }
        [XmlElement("email")]
        public string[] email { get; set; }
        [XmlElement("homepage")]
        public string[] homepage { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class diver
    {
        public personType owner { get; set; }
        /// <summary>
        /// One buddy element per buddy, each with its own id.
        /// </summary>
        [XmlElement("buddy")]
        public diverBuddy[] buddy { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class personType : ID_TYPE
    {
        public personalType personal { get; set; }
        public equipmentType equipment { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class diverBuddy : ID_TYPE
    {
        public personalType personal { get; set; }
    }

    /// <summary>
    /// Same shape as diverBuddy, but declared as a named type.
    /// </summary>
    [XmlType(Namespace = UddfNamespace.Value)]
    public class individualType : ID_TYPE
    {
        public personalType personal { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class personalType
    {
        public string firstname { get; set; }
        public string lastname { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class equipmentType
    {
        /// <summary>
        /// Repeated elements without a wrapper; a dive computer uses the base equipment piece type.
        /// </summary>
        [XmlElement("divecomputer")]
        public equipmentPieceType[] divecomputer { get; set; }
        [XmlElement("rebreather")]
        public rebreatherType[] rebreather { get; set; }
        [XmlElement("suit")]
        public suitType[] suit { get; set; }
        [XmlElement("tank")]
        public tankType[] tank { get; set; }
    }

    /// <summary>
    /// XmlInclude lets the serializer write and read the derived rebreather, suit and tank types
    /// wherever an equipmentPieceType is declared. It adds an xsi:type attribute when a derived
    /// object sits in a base-typed slot.
    /// </summary>
    [XmlInclude(typeof(rebreatherType))]
    [XmlInclude(typeof(suitType))]
    [XmlInclude(typeof(tankType))]
    [XmlType(Namespace = UddfNamespace.Value)]
    public class equipmentPieceType : ID_TYPE
    {
        public string name { get; set; }
        public manufacturerType manufacturer { get; set; }
        public string model { get; set; }
        public string serialnumber { get; set; }
        /// <summary>
        /// notes holds mixed items, and each entry's runtime type picks its element: a linkType
        /// becomes link and a string becomes para. Any other type makes serialization fail.
        /// </summary>
        [XmlArrayItem("link", typeof(linkType), IsNullable = false)]
        [XmlArrayItem("para", typeof(string), IsNullable = false)]
        public object[] notes { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class rebreatherType : equipmentPieceType
    {
        /// <summary>
        /// A rebreather lists its oxygen sensors as repeated o2sensor pieces.
        /// </summary>
        [XmlElement("o2sensor")]
        public equipmentPieceType[] o2sensor { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class suitType : equipmentPieceType
    {
        /// <summary>
        /// Has no Specified flag, so suittype is always written, as dive-skin when left unset.
        /// </summary>
        public suitTypeSuittype suittype { get; set; }
    }

    /// <summary>
    /// XmlEnum maps each member to its hyphenated XML value; members without it use their own name.
    /// </summary>
    public enum suitTypeSuittype
    {
        [XmlEnum("dive-skin")] diveskin,
        [XmlEnum("wet-suit")] wetsuit,
        [XmlEnum("dry-suit")] drysuit,
        [XmlEnum("hot-water-suit")] hotwatersuit,
        other,
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class tankType : equipmentPieceType
    {
        /// <summary>
        /// Written only when tankvolumeSpecified is true.
        /// </summary>
        public float tankvolume { get; set; }
        [XmlIgnore]
        public bool tankvolumeSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class divesite
    {
        [XmlElement("site")]
        public siteType[] site { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class siteType : ID_TYPE
    {
        public string name { get; set; }
        public environmentType environment { get; set; }
        [XmlIgnore]
        public bool environmentSpecified { get; set; }
        public geographyType geography { get; set; }
        public sitedataType sitedata { get; set; }
    }

    /// <summary>
    /// The first member, unknown, is the default, but the value is written only when
    /// environmentSpecified is true.
    /// </summary>
    public enum environmentType
    {
        unknown,
        [XmlEnum("ocean-sea")] oceansea,
        [XmlEnum("lake-quarry")] lakequarry,
        [XmlEnum("river-spring")] riverspring,
        [XmlEnum("cave-cavern")] cavecavern,
        pool,
        [XmlEnum("hyperbaric-chamber")] hyperbaricchamber,
        [XmlEnum("under-ice")] underice,
        other,
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class geographyType
    {
        public string location { get; set; }
        public addressType address { get; set; }
        public float timezone { get; set; }
        [XmlIgnore]
        public bool timezoneSpecified { get; set; }
        /// <summary>
        /// latitude and longitude are kept as text, each with its own Specified flag.
        /// </summary>
        public string latitude { get; set; }
        [XmlIgnore]
        public bool latitudeSpecified { get; set; }
        public string longitude { get; set; }
        [XmlIgnore]
        public bool longitudeSpecified { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class sitedataType
    {
        /// <summary>
        /// No Specified flags, so all three visibilities are always written, as 0 when unset.
        /// </summary>
        public float averagevisibility { get; set; }
        public float minimumvisibility { get; set; }
        public float maximumvisibility { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class mixType : ID_TYPE
    {
        public string name { get; set; }
        /// <summary>
        /// Gas fractions o2, n2 and he, each written only when its Specified flag is set.
        /// </summary>
        public float o2 { get; set; }
        [XmlIgnore]
        public bool o2Specified { get; set; }
        public float n2 { get; set; }
        [XmlIgnore]
        public bool n2Specified { get; set; }
        public float he { get; set; }
        [XmlIgnore]
        public bool heSpecified { get; set; }
        /// <summary>
        /// A choice element: Item holds the number, and ItemElementName says whether it is written
        /// as maximumoperationdepth or maximumpo2. As a float with no Specified flag it is always
        /// written, as maximumoperationdepth when ItemElementName is never set.
        /// </summary>
        [XmlElement("maximumoperationdepth", typeof(float))]
        [XmlElement("maximumpo2", typeof(float))]
        [XmlChoiceIdentifier("ItemElementName")]
        public float Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }
    }

    /// <summary>
    /// IncludeInSchema false keeps this helper enum out of exported schemas. Its member names must
    /// match the element names allowed for Item.
    /// </summary>
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType { maximumoperationdepth, maximumpo2 }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class uddfDecomodel
    {
        /// <summary>
        /// buehlmann and vpm are separate optional children, and a null one is not written.
        /// </summary>
        public buehlmannType buehlmann { get; set; }
        public vpmType vpm { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class buehlmannType : ID_TYPE
    {
        /// <summary>
        /// Low and high gradient factors, each with its own Specified flag.
        /// </summary>
        public float gradientfactorlow { get; set; }
        [XmlIgnore]
        public bool gradientfactorlowSpecified { get; set; }
        public float gradientfactorhigh { get; set; }
        [XmlIgnore]
        public bool gradientfactorhighSpecified { get; set; }
    }

    /// <summary>
    /// Carries only its id.
    /// </summary>
    [XmlType(Namespace = UddfNamespace.Value)]
    public class vpmType : ID_TYPE
    {
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class tablegeneration
    {
        /// <summary>
        /// Wrapped as calculateprofile, with one profile element per entry.
        /// </summary>
        [XmlArrayItem("profile", IsNullable = false)]
        public baseCalculationType[] calculateprofile { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class baseCalculationType : ID_TYPE
    {
        public string decomodel { get; set; }
        /// <summary>
        /// density is written only when densitySpecified is true; decomodel is plain text.
        /// </summary>
        public float density { get; set; }
        [XmlIgnore]
        public bool densitySpecified { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class diveType : ID_TYPE
    {
        public informationbeforediveType informationbeforedive { get; set; }
        public applicationdataType applicationdata { get; set; }
        /// <summary>
        /// tankdata repeats without a wrapper, while samples wraps waypoint elements.
        /// </summary>
        [XmlElement("tankdata")]
        public tankdataType[] tankdata { get; set; }
        [XmlArrayItem("waypoint", IsNullable = false)]
        public waypointType[] samples { get; set; }
        public informationafterdiveType informationafterdive { get; set; }
    }

    /// <summary>
    /// Empty, so any content inside applicationdata is skipped on reading and nothing is written
    /// inside it.
    /// </summary>
    [XmlType(Namespace = UddfNamespace.Value)]
    public class applicationdataType
    {
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class informationbeforediveType
    {
        [XmlElement("link")]
        public linkType[] link { get; set; }
        public string divenumber { get; set; }
        public string internaldivenumber { get; set; }
        /// <summary>
        /// Has no Specified flag, so the dive date and time is always written.
        /// </summary>
        public DateTime datetime { get; set; }
        public float airtemperature { get; set; }
        [XmlIgnore]
        public bool airtemperatureSpecified { get; set; }
        /// <summary>
        /// Left out when null.
        /// </summary>
        public surfaceintervalType surfaceintervalbeforedive { get; set; }
        public float surfacepressure { get; set; }
        [XmlIgnore]
        public bool surfacepressureSpecified { get; set; }
        /// <summary>
        /// apparatus and platform are written only when their Specified flags are set.
        /// </summary>
        public informationbeforediveTypeApparatus apparatus { get; set; }
        [XmlIgnore]
        public bool apparatusSpecified { get; set; }
        public informationbeforediveTypePlatform platform { get; set; }
        [XmlIgnore]
        public bool platformSpecified { get; set; }
        public informationbeforediveTypeEquipmentused equipmentused { get; set; }
    }

    public enum informationbeforediveTypeApparatus
    {
        [XmlEnum("open-scuba")] openscuba,
        rebreather,
        [XmlEnum("surface-supplied")] surfacesupplied,
        chamber,
        experimental,
        other,
    }

    public enum informationbeforediveTypePlatform
    {
        [XmlEnum("beach-shore")] beachshore,
        pier,
        [XmlEnum("small-boat")] smallboat,
        [XmlEnum("charter-boat")] charterboat,
        [XmlEnum("live-aboard")] liveaboard,
        barge,
        landside,
        [XmlEnum("hyperbaric-facility")] hyperbaricfacility,
        other,
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class informationbeforediveTypeEquipmentused
    {
        /// <summary>
        /// leadquantity with its flag, then the used equipment as repeated link elements.
        /// </summary>
        public float leadquantity { get; set; }
        [XmlIgnore]
        public bool leadquantitySpecified { get; set; }
        [XmlElement("link")]
        public linkType[] link { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class surfaceintervalType
    {
        /// <summary>
        /// A choice between infinity and passedtime, both held as text. ItemElementName picks which
        /// one is written and defaults to infinity.
        /// </summary>
        [XmlElement("infinity", typeof(string))]
        [XmlElement("passedtime", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType2 ItemElementName { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType2 { infinity, passedtime }

    /// <summary>
    /// One sample point. Every numeric reading has a Specified flag, so a waypoint writes only the
    /// readings that were set.
    /// </summary>
    [XmlType(Namespace = UddfNamespace.Value)]
    public class waypointType
    {
        public float depth { get; set; }
        [XmlIgnore]
        public bool depthSpecified { get; set; }
        public float divetime { get; set; }
        [XmlIgnore]
        public bool divetimeSpecified { get; set; }
        /// <summary>
        /// Battery charge readings repeat, and each is tied to a device through its deviceref
        /// attribute.
        /// </summary>
        [XmlElement("batterychargecondition")]
        public waypointTypeBatterychargecondition[] batterychargecondition { get; set; }
        public float calculatedpo2 { get; set; }
        [XmlIgnore]
        public bool calculatedpo2Specified { get; set; }
        public float cns { get; set; }
        [XmlIgnore]
        public bool cnsSpecified { get; set; }
        [XmlElement("decostop")]
        public waypointTypeDecostop[] decostop { get; set; }
        public waypointTypeDivemode divemode { get; set; }
        public waypointTypeGradientfactor gradientfactor { get; set; }
        public float nodecotime { get; set; }
        [XmlIgnore]
        public bool nodecotimeSpecified { get; set; }
        public linkType switchmix { get; set; }
        [XmlElement("tankpressure")]
        public waypointTypeTankpressure[] tankpressure { get; set; }
        public float temperature { get; set; }
        [XmlIgnore]
        public bool temperatureSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class waypointTypeBatterychargecondition
    {
        [XmlAttribute(DataType = "IDREF")]
        public string deviceref { get; set; }
        /// <summary>
        /// XmlText puts the number in the element's text, beside the attribute.
        /// </summary>
        [XmlText]
        public float Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class waypointTypeDecostop
    {
        /// <summary>
        /// kind, decodepth and duration are attributes with no Specified flags, so all three are
        /// always written.
        /// </summary>
        [XmlAttribute]
        public waypointTypeDecostopKind kind { get; set; }
        [XmlAttribute]
        public float decodepth { get; set; }
        [XmlAttribute]
        public float duration { get; set; }
    }

    public enum waypointTypeDecostopKind { safety, mandatory }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class waypointTypeDivemode
    {
        /// <summary>
        /// The type attribute is written only when typeSpecified is set; apnea and apnoe are kept
        /// as separate values.
        /// </summary>
        [XmlAttribute]
        public divemodeType type { get; set; }
        [XmlIgnore]
        public bool typeSpecified { get; set; }
    }

    public enum divemodeType { apnea, apnoe, closedcircuit, opencircuit, semiclosedcircuit }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class waypointTypeGradientfactor
    {
        /// <summary>
        /// The tissue attribute is optional through tissueSpecified, and the factor itself is the
        /// element text.
        /// </summary>
        [XmlAttribute]
        public float tissue { get; set; }
        [XmlIgnore]
        public bool tissueSpecified { get; set; }
        [XmlText]
        public float Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = UddfNamespace.Value)]
    public class waypointTypeTankpressure
    {
        /// <summary>
        /// A tank pressure names its tank through the ref attribute and holds the pressure as text.
        /// </summary>
        [XmlAttribute(DataType = "IDREF")]
        public string @ref { get; set; }
        [XmlText]
        public float Value { get; set; }
    }

    [XmlType(Namespace = UddfNamespace.Value)]
    public class ratingType
    {
        public DateTime datetime { get; set; }
        [XmlIgnore]
        public bool datetimeSpecified { get; set; }
        /// <summary>
        /// Typed xs:integer but held as a string.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string ratingvalue { get; set; }
    }

    [XmlInclude(typeof(priceperdivepackageType))]
    [XmlType(Namespace = UddfNamespace.Value)]
    public class priceType
    {
        [XmlAttribute]
        public string currency { get; set; }
        /// <summary>
        /// The amount is the element text, with a currency attribute beside it; decimal keeps the
        /// amount exact.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    /// <summary>
    /// XmlEnum gives the hyphenated XML value each member stands for.
    /// </summary>
    public enum informationafterdiveTypeCurrent
    {
        [XmlEnum("no-current")] nocurrent,
        [XmlEnum("very-mild-current")] verymildcurrent,
        [XmlEnum("mild-current")] mildcurrent,
        [XmlEnum("moderate-current")] moderatecurrent,
        [XmlEnum("hard-current")] hardcurrent,
        [XmlEnum("very-hard-current")] veryhardcurrent,
    }

    public enum informationafterdiveTypeDiveplan
    {
        /// <summary>
        /// none and table use their own names as their values.
        /// </summary>
        none, table,
        [XmlEnum("dive-computer")] divecomputer,
        [XmlEnum("another-diver")] anotherdiver,
    }

    public enum informationafterdiveTypeEquipmentmalfunction
    {
        none,
        [XmlEnum("face-mask")] facemask,
        fins,
        [XmlEnum("weight-belt")] weightbelt,
        [XmlEnum("buoyancy-control-device")] buoyancycontroldevice,
        [XmlEnum("thermal-protection")] thermalprotection,
        [XmlEnum("dive-computer")] divecomputer,
        [XmlEnum("depth-gauge")] depthgauge,
        [XmlEnum("pressure-gauge")] pressuregauge,
        [XmlEnum("breathing-apparatus")] breathingapparatus,
        [XmlEnum("deco-reel")] decoreel,
        other,
    }

    public enum informationafterdiveTypeProblems
    {
        none, equalisation, vertigo,
        [XmlEnum("out-of-air")] outofair,
        buoyancy,
        [XmlEnum("shared-air")] sharedair,
        [XmlEnum("rapid-ascent")] rapidascent,
        [XmlEnum("sea-sickness")] seasickness,
        other,
    }

    public enum informationafterdiveTypeProgram { recreation, training, scientific, medical, commercial, military, competitive, other }

    public enum informationafterdiveTypeThermalcomfort
    {
        [XmlEnum("not-indicated")] notindicated,
        comfortable, cold,
        [XmlEnum("very-cold")] verycold,
        hot,
    }

    public enum informationafterdiveTypeWorkload
    {
        [XmlEnum("not-specified")] notspecified,
        resting, light, moderate, severe, exhausting,
    }

    public enum informationafterdiveTypeDivetable
    {
        /// <summary>
        /// XML values are case-sensitive, so these names are written in capitals as they stand, and
        /// US-Navy keeps its hyphen.
        /// </summary>
        PADI, NAUI, BSAC, Buehlmann, DCIEM,
        [XmlEnum("US-Navy")] USNavy,
        CSMD, COMEX, other,
    }

    public enum informationafterdiveTypeGlobalalarm
    {
        [XmlEnum("ascent-warning-too-long")] ascentwarningtoolong,
        [XmlEnum("sos-mode")] sosmode,
        [XmlEnum("work-too-hard")] worktoohard,
    }

    /// <summary>
    /// Member names are the XML values themselves.
    /// </summary>
    public enum sexType { undetermined, male, female, hermaphrodite }

    public enum speciesTypeLifestage { egg, larva, juvenile, adult }

    public enum speciesTypeDominance { dominant, subdominant, accompanying }

    public enum speciesTypeAbundanceQuality { estimated, counted }

    public enum speciesTypeAbundanceOccurence
    {
        /// <summary>
        /// single-individual and very-frequent are hyphenated in XML; the other values match their
        /// names.
        /// </summary>
        [XmlEnum("single-individual")] singleindividual,
        occasional, frequent,
        [XmlEnum("very-frequent")] veryfrequent,
        masses,
    }

    public enum globallightintensityType
    {
        sunny,
        [XmlEnum("half-shadow")] halfshadow,
        shadow,
    }

    /// <summary>
    /// Written as passed or failed.
    /// </summary>
    public enum examinationTypeExaminationresult { passed, failed }
}
