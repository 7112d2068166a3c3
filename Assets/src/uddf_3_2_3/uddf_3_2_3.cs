namespace uddf_3_2_3
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class priceperdivepackageType : priceType {
        
        private string noofdivesField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string noofdives {
            get {
                return this.noofdivesField;
            }
            set {
                this.noofdivesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class tankdataType {
        
        private linkType[] linkField;
        
        private float tankvolumeField;
        
        private bool tankvolumeFieldSpecified;
        
        private float tankpressurebeginField;
        
        private float tankpressureendField;
        
        private bool tankpressureendFieldSpecified;
        
        private float breathingconsumptionvolumeField;
        
        private bool breathingconsumptionvolumeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("link")]
        public linkType[] link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
        
        public float tankvolume {
            get {
                return this.tankvolumeField;
            }
            set {
                this.tankvolumeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tankvolumeSpecified {
            get {
                return this.tankvolumeFieldSpecified;
            }
            set {
                this.tankvolumeFieldSpecified = value;
            }
        }
        
        public float tankpressurebegin {
            get {
                return this.tankpressurebeginField;
            }
            set {
                this.tankpressurebeginField = value;
            }
        }
        
        public float tankpressureend {
            get {
                return this.tankpressureendField;
            }
            set {
                this.tankpressureendField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tankpressureendSpecified {
            get {
                return this.tankpressureendFieldSpecified;
            }
            set {
                this.tankpressureendFieldSpecified = value;
            }
        }
        
        public float breathingconsumptionvolume {
            get {
                return this.breathingconsumptionvolumeField;
            }
            set {
                this.breathingconsumptionvolumeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool breathingconsumptionvolumeSpecified {
            get {
                return this.breathingconsumptionvolumeFieldSpecified;
            }
            set {
                this.breathingconsumptionvolumeFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class informationafterdiveType {
        
        private surfaceintervalType surfaceintervalafterdiveField;
        
        private float lowesttemperatureField;
        
        private bool lowesttemperatureFieldSpecified;
        
        private float greatestdepthField;
        
        private string visibilityField;
        
        private bool visibilityFieldSpecified;
        
        private informationafterdiveTypeCurrent currentField;
        
        private bool currentFieldSpecified;
        
        private informationafterdiveTypeDiveplan diveplanField;
        
        private bool diveplanFieldSpecified;
        
        private informationafterdiveTypeEquipmentmalfunction equipmentmalfunctionField;
        
        private bool equipmentmalfunctionFieldSpecified;
        
        private float pressuredropField;
        
        private bool pressuredropFieldSpecified;
        
        private informationafterdiveTypeProblems problemsField;
        
        private bool problemsFieldSpecified;
        
        private informationafterdiveTypeProgram programField;
        
        private bool programFieldSpecified;
        
        private informationafterdiveTypeThermalcomfort thermalcomfortField;
        
        private bool thermalcomfortFieldSpecified;
        
        private informationafterdiveTypeWorkload workloadField;
        
        private bool workloadFieldSpecified;
        
        private float desaturationtimeField;
        
        private bool desaturationtimeFieldSpecified;
        
        private float noflighttimeField;
        
        private bool noflighttimeFieldSpecified;
        
        private object[] notesField;
        
        private ratingType ratingField;
        
        private object[][] anysymptomsField;
        
        private float divedurationField;
        
        private informationafterdiveTypeDivetable divetableField;
        
        private bool divetableFieldSpecified;
        
        private informationafterdiveTypeGlobalalarm[] globalalarmsgivenField;
        
        private float highestpo2Field;
        
        private bool highestpo2FieldSpecified;
        
        private observationsType observationsField;
        
        private float averagedepthField;
        
        private bool averagedepthFieldSpecified;
        
        public surfaceintervalType surfaceintervalafterdive {
            get {
                return this.surfaceintervalafterdiveField;
            }
            set {
                this.surfaceintervalafterdiveField = value;
            }
        }
        
        public float lowesttemperature {
            get {
                return this.lowesttemperatureField;
            }
            set {
                this.lowesttemperatureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lowesttemperatureSpecified {
            get {
                return this.lowesttemperatureFieldSpecified;
            }
            set {
                this.lowesttemperatureFieldSpecified = value;
            }
        }
        
        public float greatestdepth {
            get {
                return this.greatestdepthField;
            }
            set {
                this.greatestdepthField = value;
            }
        }
        
        public string visibility {
            get {
                return this.visibilityField;
            }
            set {
                this.visibilityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visibilitySpecified {
            get {
                return this.visibilityFieldSpecified;
            }
            set {
                this.visibilityFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeCurrent current {
            get {
                return this.currentField;
            }
            set {
                this.currentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool currentSpecified {
            get {
                return this.currentFieldSpecified;
            }
            set {
                this.currentFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeDiveplan diveplan {
            get {
                return this.diveplanField;
            }
            set {
                this.diveplanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diveplanSpecified {
            get {
                return this.diveplanFieldSpecified;
            }
            set {
                this.diveplanFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeEquipmentmalfunction equipmentmalfunction {
            get {
                return this.equipmentmalfunctionField;
            }
            set {
                this.equipmentmalfunctionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool equipmentmalfunctionSpecified {
            get {
                return this.equipmentmalfunctionFieldSpecified;
            }
            set {
                this.equipmentmalfunctionFieldSpecified = value;
            }
        }
        
        public float pressuredrop {
            get {
                return this.pressuredropField;
            }
            set {
                this.pressuredropField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pressuredropSpecified {
            get {
                return this.pressuredropFieldSpecified;
            }
            set {
                this.pressuredropFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeProblems problems {
            get {
                return this.problemsField;
            }
            set {
                this.problemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool problemsSpecified {
            get {
                return this.problemsFieldSpecified;
            }
            set {
                this.problemsFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeProgram program {
            get {
                return this.programField;
            }
            set {
                this.programField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool programSpecified {
            get {
                return this.programFieldSpecified;
            }
            set {
                this.programFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeThermalcomfort thermalcomfort {
            get {
                return this.thermalcomfortField;
            }
            set {
                this.thermalcomfortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool thermalcomfortSpecified {
            get {
                return this.thermalcomfortFieldSpecified;
            }
            set {
                this.thermalcomfortFieldSpecified = value;
            }
        }
        
        public informationafterdiveTypeWorkload workload {
            get {
                return this.workloadField;
            }
            set {
                this.workloadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool workloadSpecified {
            get {
                return this.workloadFieldSpecified;
            }
            set {
                this.workloadFieldSpecified = value;
            }
        }
        
        public float desaturationtime {
            get {
                return this.desaturationtimeField;
            }
            set {
                this.desaturationtimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool desaturationtimeSpecified {
            get {
                return this.desaturationtimeFieldSpecified;
            }
            set {
                this.desaturationtimeFieldSpecified = value;
            }
        }
        
        public float noflighttime {
            get {
                return this.noflighttimeField;
            }
            set {
                this.noflighttimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool noflighttimeSpecified {
            get {
                return this.noflighttimeFieldSpecified;
            }
            set {
                this.noflighttimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false)]
        public object[] notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        public ratingType rating {
            get {
                return this.ratingField;
            }
            set {
                this.ratingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("notes", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false, NestingLevel=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false, NestingLevel=1)]
        public object[][] anysymptoms {
            get {
                return this.anysymptomsField;
            }
            set {
                this.anysymptomsField = value;
            }
        }
        
        public float diveduration {
            get {
                return this.divedurationField;
            }
            set {
                this.divedurationField = value;
            }
        }
        
        public informationafterdiveTypeDivetable divetable {
            get {
                return this.divetableField;
            }
            set {
                this.divetableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool divetableSpecified {
            get {
                return this.divetableFieldSpecified;
            }
            set {
                this.divetableFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("globalalarm", IsNullable=false)]
        public informationafterdiveTypeGlobalalarm[] globalalarmsgiven {
            get {
                return this.globalalarmsgivenField;
            }
            set {
                this.globalalarmsgivenField = value;
            }
        }
        
        public float highestpo2 {
            get {
                return this.highestpo2Field;
            }
            set {
                this.highestpo2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool highestpo2Specified {
            get {
                return this.highestpo2FieldSpecified;
            }
            set {
                this.highestpo2FieldSpecified = value;
            }
        }
        
        public observationsType observations {
            get {
                return this.observationsField;
            }
            set {
                this.observationsField = value;
            }
        }
        
        public float averagedepth {
            get {
                return this.averagedepthField;
            }
            set {
                this.averagedepthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool averagedepthSpecified {
            get {
                return this.averagedepthFieldSpecified;
            }
            set {
                this.averagedepthFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class observationsType : ecologyType {
        
        private object[] notesField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false)]
        public object[] notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(observationsType))]
    public class ecologyType {
        
        private faunaType faunaField;
        
        private floraType floraField;
        
        public faunaType fauna {
            get {
                return this.faunaField;
            }
            set {
                this.faunaField = value;
            }
        }
        
        public floraType flora {
            get {
                return this.floraField;
            }
            set {
                this.floraField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class faunaType {
        
        private invertebrataType invertebrataField;
        
        private vertebrataType vertebrataField;
        
        private object[] notesField;
        
        public invertebrataType invertebrata {
            get {
                return this.invertebrataField;
            }
            set {
                this.invertebrataField = value;
            }
        }
        
        public vertebrataType vertebrata {
            get {
                return this.vertebrataField;
            }
            set {
                this.vertebrataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false)]
        public object[] notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class invertebrataType {
        
        private speciesType[] poriferaField;
        
        private speciesType[] coelenterataField;
        
        private speciesType[] cnidariaField;
        
        private speciesType[] ctenophoraField;
        
        private speciesType[] plathelminthesField;
        
        private speciesType[] bryozoaField;
        
        private speciesType[] phoronideaField;
        
        private speciesType[] ascidiaceaField;
        
        private speciesType[] echinodermataField;
        
        private speciesType[] molluscaField;
        
        private speciesType[] crustaceaField;
        
        private speciesType[] invertebratavariousField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] porifera {
            get {
                return this.poriferaField;
            }
            set {
                this.poriferaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] coelenterata {
            get {
                return this.coelenterataField;
            }
            set {
                this.coelenterataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] cnidaria {
            get {
                return this.cnidariaField;
            }
            set {
                this.cnidariaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] ctenophora {
            get {
                return this.ctenophoraField;
            }
            set {
                this.ctenophoraField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] plathelminthes {
            get {
                return this.plathelminthesField;
            }
            set {
                this.plathelminthesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] bryozoa {
            get {
                return this.bryozoaField;
            }
            set {
                this.bryozoaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] phoronidea {
            get {
                return this.phoronideaField;
            }
            set {
                this.phoronideaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] ascidiacea {
            get {
                return this.ascidiaceaField;
            }
            set {
                this.ascidiaceaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] echinodermata {
            get {
                return this.echinodermataField;
            }
            set {
                this.echinodermataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] mollusca {
            get {
                return this.molluscaField;
            }
            set {
                this.molluscaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] crustacea {
            get {
                return this.crustaceaField;
            }
            set {
                this.crustaceaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] invertebratavarious {
            get {
                return this.invertebratavariousField;
            }
            set {
                this.invertebratavariousField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class speciesType : ID_TYPE {
        
        private string trivialnameField;
        
        private string scientificnameField;
        
        private speciesTypeAbundance abundanceField;
        
        private sexType sexField;
        
        private bool sexFieldSpecified;
        
        private speciesTypeLifestage lifestageField;
        
        private bool lifestageFieldSpecified;
        
        private lightintensityType lightintensityField;
        
        private string ageField;
        
        private speciesTypeDominance dominanceField;
        
        private bool dominanceFieldSpecified;
        
        private float sizeField;
        
        private bool sizeFieldSpecified;
        
        private object[] notesField;
        
        public string trivialname {
            get {
                return this.trivialnameField;
            }
            set {
                this.trivialnameField = value;
            }
        }
        
        public string scientificname {
            get {
                return this.scientificnameField;
            }
            set {
                this.scientificnameField = value;
            }
        }
        
        public speciesTypeAbundance abundance {
            get {
                return this.abundanceField;
            }
            set {
                this.abundanceField = value;
            }
        }
        
        public sexType sex {
            get {
                return this.sexField;
            }
            set {
                this.sexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sexSpecified {
            get {
                return this.sexFieldSpecified;
            }
            set {
                this.sexFieldSpecified = value;
            }
        }
        
        public speciesTypeLifestage lifestage {
            get {
                return this.lifestageField;
            }
            set {
                this.lifestageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lifestageSpecified {
            get {
                return this.lifestageFieldSpecified;
            }
            set {
                this.lifestageFieldSpecified = value;
            }
        }
        
        public lightintensityType lightintensity {
            get {
                return this.lightintensityField;
            }
            set {
                this.lightintensityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string age {
            get {
                return this.ageField;
            }
            set {
                this.ageField = value;
            }
        }
        
        public speciesTypeDominance dominance {
            get {
                return this.dominanceField;
            }
            set {
                this.dominanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dominanceSpecified {
            get {
                return this.dominanceFieldSpecified;
            }
            set {
                this.dominanceFieldSpecified = value;
            }
        }
        
        public float size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sizeSpecified {
            get {
                return this.sizeFieldSpecified;
            }
            set {
                this.sizeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false)]
        public object[] notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.streit.cc/uddf/3.2/")]
    public class speciesTypeAbundance {
        
        private speciesTypeAbundanceQuality qualityField;
        
        private bool qualityFieldSpecified;
        
        private speciesTypeAbundanceOccurence occurenceField;
        
        private bool occurenceFieldSpecified;
        
        private uint valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public speciesTypeAbundanceQuality quality {
            get {
                return this.qualityField;
            }
            set {
                this.qualityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool qualitySpecified {
            get {
                return this.qualityFieldSpecified;
            }
            set {
                this.qualityFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public speciesTypeAbundanceOccurence occurence {
            get {
                return this.occurenceField;
            }
            set {
                this.occurenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool occurenceSpecified {
            get {
                return this.occurenceFieldSpecified;
            }
            set {
                this.occurenceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public uint Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class lightintensityType {
        
        private float luxField;
        
        private bool luxFieldSpecified;
        
        private globallightintensityType valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float lux {
            get {
                return this.luxField;
            }
            set {
                this.luxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool luxSpecified {
            get {
                return this.luxFieldSpecified;
            }
            set {
                this.luxFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public globallightintensityType Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class vertebrataType {
        
        private speciesType[] chondrichthyesField;
        
        private speciesType[] osteichthyesField;
        
        private speciesType[] mammaliaField;
        
        private speciesType[] amphibiaField;
        
        private speciesType[] reptiliaField;
        
        private speciesType[] vertebratavariousField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] chondrichthyes {
            get {
                return this.chondrichthyesField;
            }
            set {
                this.chondrichthyesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] osteichthyes {
            get {
                return this.osteichthyesField;
            }
            set {
                this.osteichthyesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] mammalia {
            get {
                return this.mammaliaField;
            }
            set {
                this.mammaliaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] amphibia {
            get {
                return this.amphibiaField;
            }
            set {
                this.amphibiaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] reptilia {
            get {
                return this.reptiliaField;
            }
            set {
                this.reptiliaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] vertebratavarious {
            get {
                return this.vertebratavariousField;
            }
            set {
                this.vertebratavariousField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class floraType {
        
        private speciesType[] rhodophyceaeField;
        
        private speciesType[] phaeophyceaeField;
        
        private speciesType[] chlorophyceaeField;
        
        private speciesType[] spermatophytaField;
        
        private speciesType[] floravariousField;
        
        private object[] notesField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] rhodophyceae {
            get {
                return this.rhodophyceaeField;
            }
            set {
                this.rhodophyceaeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] phaeophyceae {
            get {
                return this.phaeophyceaeField;
            }
            set {
                this.phaeophyceaeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] chlorophyceae {
            get {
                return this.chlorophyceaeField;
            }
            set {
                this.chlorophyceaeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] spermatophyta {
            get {
                return this.spermatophytaField;
            }
            set {
                this.spermatophytaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("species", IsNullable=false)]
        public speciesType[] floravarious {
            get {
                return this.floravariousField;
            }
            set {
                this.floravariousField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false)]
        public object[] notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class repetitiongroupType : ID_TYPE {
        
        private diveType[] diveField;
        
        [System.Xml.Serialization.XmlElementAttribute("dive")]
        public diveType[] dive {
            get {
                return this.diveField;
            }
            set {
                this.diveField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.streit.cc/uddf/3.2/")]
    public class examinationType : ID_TYPE {
        
        private System.DateTime datetimeField;
        
        private bool datetimeFieldSpecified;
        
        private object itemField;
        
        private examinationTypeExaminationresult examinationresultField;
        
        private bool examinationresultFieldSpecified;
        
        private float totallungcapacityField;
        
        private bool totallungcapacityFieldSpecified;
        
        private float vitalcapacityField;
        
        private bool vitalcapacityFieldSpecified;
        
        private object[] notesField;
        
        public System.DateTime datetime {
            get {
                return this.datetimeField;
            }
            set {
                this.datetimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool datetimeSpecified {
            get {
                return this.datetimeFieldSpecified;
            }
            set {
                this.datetimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("doctor", typeof(individualType))]
        [System.Xml.Serialization.XmlElementAttribute("link", typeof(linkType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public examinationTypeExaminationresult examinationresult {
            get {
                return this.examinationresultField;
            }
            set {
                this.examinationresultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool examinationresultSpecified {
            get {
                return this.examinationresultFieldSpecified;
            }
            set {
                this.examinationresultFieldSpecified = value;
            }
        }
        
        public float totallungcapacity {
            get {
                return this.totallungcapacityField;
            }
            set {
                this.totallungcapacityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totallungcapacitySpecified {
            get {
                return this.totallungcapacityFieldSpecified;
            }
            set {
                this.totallungcapacityFieldSpecified = value;
            }
        }
        
        public float vitalcapacity {
            get {
                return this.vitalcapacityField;
            }
            set {
                this.vitalcapacityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vitalcapacitySpecified {
            get {
                return this.vitalcapacityFieldSpecified;
            }
            set {
                this.vitalcapacityFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("link", typeof(linkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("para", typeof(string), IsNullable=false)]
        public object[] notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
}
