/*
 * Labels for kinds of lead notes, covering services such as painting, cakes, photography,
 * gardening, electrical work, cleaning, music lessons and cabinets. Values are human-readable
 * text, mostly the constant's name split into words. Because they are const strings, they are
 * compiled into callers, so a changed value means rebuilding those callers. Several names also
 * appear in LaborRateCode, where the same name holds a numeric code instead of a label.
 */
using System;

namespace GaltaNia.Leads
{
    public static class NoteType
    {
        #region Public Constants

        public const string General = "General";


        public const string Schedule = "Schedule";
        public const string HiringProcess = "Hiring Process";
        public const string MeetingWay = "Meeting Way";
        /// <summary>
        /// SubjectAge holds "Artist Age", so code that compares note types sees that text, not the
        /// constant's name.
        /// </summary>
        public const string SubjectAge = "Artist Age";
        public const string AdditionalRequirement = "Additional Requirement";
        public const string WallCondition = "Wall Condition";
        public const string PaintingType = "Painting Type";

        public const string CakeType = "Cake Type";
        public const string CakeStyle = "Cake Style";
        public const string Flavor = "Flavor";
        public const string IcingStyle = "Icing Style";
        /// <summary>
        /// CakeDecoration's value is just "Decoration", with no cake prefix.
        /// </summary>
        public const string CakeDecoration = "Decoration";

        public const string IsDestinationWedding = "Is Destination Wedding";
        public const string EventType = "Event Type";
        public const string PhotographyType = "Photography Type";
        public const string ImageFormat = "Image Format";

        public const string ServiceType = "Service Type";
        public const string Budget = "Budget";
        public const string GardeningPlanType = "Gardening Plan Type";
        public const string GardeningDetail = "Gardening Detail";
        public const string MaintenanceFrequency = "Maintenance Frequency";

        public const string LastGardening = "Last Gardening";
        public const string LastFertilizing = "Last Fertilizing";

        public const string TrimmingTreePlacement = "Trimming Tree Placement";
        public const string TrimmingWoodChipUsage = "Trimming Wood Chip Usage";
        public const string TrimmingTreeLocation = "Trimming Tree Location";
        /// <summary>
        /// The value keeps the spelling "Beforehead", so anything matched against it must use that
        /// exact text.
        /// </summary>
        public const string SeedingAreaBeforehead = "Seeding Area Beforehead";
        public const string LastSeeding = "Last Seeding";
        public const string PlantsLocation = "Plants Location";
        public const string PlantCareInstructions = "Plant Care Instructions";

        public const string WiringProblem = "Wiring Problem";
        public const string FixtureWorkNature = "Fixture Work Nature";
        public const string PropertyType = "Property Type";
        public const string ServiceArea = "Service Area";

        /// <summary>
        /// Soiltest's value has a space, "Soil test", unlike the constant's name.
        /// </summary>
        public const string Soiltest = "Soil test";
        public const string ProvidePlants = "Provide Plants";
        public const string CeilingHeight = "Ceiling Height";
        /// <summary>
        /// WeddingEventType is a label separate from EventType, so the two never match each other.
        /// </summary>
        public const string WeddingEventType = "Wedding Event Type";
        /// <summary>
        /// The value is "Smoke InHouse", with InHouse kept as one word.
        /// </summary>
        public const string SmokeInHouse = "Smoke InHouse";
        public const string AnyAnimal = "Any Animal";
        public const string StainsType = "Stains Type";


        /// <summary>
        /// Labels from here on cover music lessons; unprefixed ones such as Age and StartTime are
        /// not tied to one instrument by name.
        /// </summary>
        public const string Age = "Age";
        public const string PianoMusicRead = "Piano Music Read";
        public const string TrainingExperience = "Training Experience";
        public const string MusicStyle = "Music Style";
        /// <summary>
        /// HavePianoInstrument holds "Piano Instrument", dropping the "Have" from its name.
        /// </summary>
        public const string HavePianoInstrument = "Piano Instrument";

        public const string PianoDuration = "Piano Duration";
        public const string StartTime = "Start Time";
        public const string TeacherContactType = "Teacher Contact Type";

        public const string LastMusicPiecePerformed = "Last Music Piece Performed";
        public const string MusicLessonGoals = "Music Lesson Goals";
        public const string MusicLessonPeriod = "Music Lesson Period";

        public const string VoiceMusicRead = "Voice Music Read";
        public const string SingingStyle = "Singing Style";

        public const string GuitarMusicRead = "Guitar Music Read";
        public const string GuitarStyle = "Guitar Style";

        /// <summary>
        /// TeacherServiceDay's value has no spaces, unlike "Teacher Service Day Type" beside it.
        /// </summary>
        public const string TeacherServiceDay = "TeacherServiceDay";
        public const string TeacherServiceDayType = "Teacher Service Day Type";
        public const string ShortTermGoals = "Short Term Goals";
        public const string LongTermGoals = "Long Term Goals";
        public const string AboutCustomer = "About Customer";

        public const string DrumType = "Drum Type";
        public const string AccessToDrum = "Access To Drum";

        /// <summary>
        /// Five cabinet-painting labels end the list; "Cabinet Painting Type" is distinct from the
        /// general "Painting Type" label.
        /// </summary>
        public const string CabinetTypePaint = "Cabinet Type Paint";
        public const string CabinetFinish = "Cabinet Finish";
        public const string CabinetCondition = "Cabinet Condition";
        public const string CabinetPaintingType = "Cabinet Painting Type";
        public const string SupplyCabinetPaint = "Supply Cabinet Paint";


        #endregion Public Constants
    }
}
