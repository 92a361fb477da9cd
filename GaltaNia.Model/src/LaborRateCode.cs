/*
 * Named string codes grouped by service, such as cleaning, wiring, make-up, painting, cakes,
 * photography, gardening and music lessons. Each value is a zero-padded five-digit string,
 * numbered in one running sequence. Because they are const fields, their values are copied into
 * any calling assembly at build time, so changing a value means rebuilding those callers.
 */
namespace GaltaNia
{
    public static class LaborRateCode
    {
        #region Public Constants

        /// <summary>
        /// Cleaning codes start at 00001; comparisons are by text, so "1" does not equal "00001".
        /// </summary>
        public const string BedroomsCleaning = "00001";
        public const string BathroomsCleaning = "00002";
        public const string AreaCleaning = "00003";
        public const string CleaningType = "00004";
        public const string AdditionalServiceCleaning = "00005";


        /// <summary>
        /// Scheduling and service-type codes continue the same sequence rather than restarting for
        /// each group.
        /// </summary>
        public const string SchedulingTiming = "00006";
        public const string ServiceType = "00007";


        public const string WiringProblem = "00008";
        public const string FixtureType = "00009";
        public const string FixtureWorkNature = "00010";
        public const string CeilingHeight = "00011";
        public const string PropertyType = "00012";

        public const string EventType = "00013";
        public const string MakeUpType = "00014";
        public const string MakeUpStyle = "00015";
        public const string People = "00016";
        public const string Room = "00017";

        public const string SurfaceType = "00018";
        public const string AreaPainting = "00019";
        public const string PaintSupply = "00020";
        public const string FurnitureMovement = "00021";

        public const string CakeServing = "00022";
        public const string CakeRentStand = "00023";
        public const string CakeNeedDelivery = "00024";

        public const string PhotographyLocation = "00025";
        public const string EngagementPhotography = "00026";
        
        /// <summary>
        /// Gardening, trimming, seeding and plant codes follow in order from 00027 to 00041.
        /// </summary>
        public const string GardeningScope = "00027";
        public const string ProvidePlants = "00028";
        public const string GardenSystem = "00029";
        public const string LawnArea = "00030";
        public const string FertilizingArea = "00031";
        public const string ProvideFertilizer = "00032";
        public const string Soiltest = "00033";

        public const string TrimmingTree = "00034";
        public const string TrimmingServiceType = "00035";
        public const string TrimmingTreeHeight = "00036";

        public const string SeedingArea = "00037";
        public const string ProvideSeed = "00038";

        public const string Plants = "00039";
        public const string PlantCareTime = "00040";
        public const string PlantCareFrequency = "00041";

        public const string FlightStairs = "00042";

        /// <summary>
        /// Each instrument or lesson type has its own duration code.
        /// </summary>
        public const string PianoDuration = "00043";
        public const string SingingDuration = "00044";
        public const string GuitarDuration = "00045";
        public const string BanjoDuration = "00046";
        public const string DrumDuration = "00047";

        public const string CabinetPainting = "00048";

        /// <summary>
        /// CakeTier is numbered 00049, after the music and cabinet codes, so the cake codes are not
        /// one contiguous range: the others are 00022 to 00024.
        /// </summary>
        public const string CakeTier = "00049";

        #endregion Public Constants
    }
}
