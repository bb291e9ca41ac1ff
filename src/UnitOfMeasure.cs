/*
 * Converts lengths between seven units and maps units to and from short text names. The depth,
 * distance and page enums reuse the numbers of UnitType, so each of their overloads casts to
 * UnitType and delegates to the UnitType version. ConvertUnits picks a formula for each from/to
 * pair in a nested switch. The formulas are built from 2.54 cm per inch, 12 inches per foot,
 * 0.3048 m per foot, 5280 ft per mile, 6000 ft per nautical mile and 1.609344 km per mile.
 * UnitValue accepts every string Abbreviation returns, plus longer spellings, so abbreviations
 * round-trip.
 */
namespace ClassLib
{
    using System;

    /// <summary>
    /// All members are static; the public constructor creates an object with no state.
    /// </summary>
    public class UnitOfMeasure
    {
        public UnitOfMeasure()
        {
        }

        /// <summary>
        /// The narrower enums share UnitType's numbers, and the casts in the overloads depend on
        /// that match; DepthUnitType.Meter is 4, the same as UnitType.Meter.
        /// </summary>
        public enum DepthUnitType
        {
            None = 0,
            Feet = 3,
            Meter = 4
        }

        public enum DistanceUnitType
        {
            None = 0,
            Feet = 3,
            Meter = 4,
            Kilometer = 5,
            Mile = 6
        }

        /// <summary>
        /// Page units 1 and 2 line up with UnitType.Centimeter and UnitType.Inch.
        /// </summary>
        public enum PageUnitType
        {
            None = 0,
            Centimeter = 1,
            Inch = 2
        }

        /// <summary>
        /// The full set that every conversion runs on; changing a number here breaks the casts from
        /// the narrower enums.
        /// </summary>
        public enum UnitType
        {
            None = 0,
            Centimeter = 1,
            Inch = 2,
            Feet = 3,
            Meter = 4,
            Kilometer = 5,
            Mile = 6,
            NauticalMile = 7
        }

        public static double ConvertUnits(double value, DepthUnitType from, DepthUnitType to)
        {
            // The cast goes by number: DepthUnitType.Feet (3) becomes UnitType.Feet (3).
            return ConvertUnits(value, (UnitType) from, (UnitType) to);
        }

        public static double ConvertUnits(double value, PageUnitType from, PageUnitType to)
        {
            return ConvertUnits(value, (UnitType) from, (UnitType) to);
        }

        public static double ConvertUnits(double value, DistanceUnitType from, DistanceUnitType to)
        {
            return ConvertUnits(value, (UnitType) from, (UnitType) to);
        }

        public static double ConvertUnits(double value, UnitType from, UnitType to)
        {
            // This check runs before the equality test, so None to None also throws instead of
            // returning value; the exception is a plain System.Exception.
            if (from == UnitType.None || to == UnitType.None)
            {
                throw new Exception("Unknown Unit of Measure in value conversion.");
            }
            // The same unit returns value with no arithmetic, so no rounding is introduced.
            if (to == from)
            {
                return value;
            }
            // An unlisted pair hands back the input unchanged.
            switch (from)
            {
                // Centimetre conversions go through inches: 254 cm is 100 in, about 8.333 ft, or
                // 100 / 63360 ≈ 0.00158 mi.
                case UnitType.Centimeter:
                    switch (to)
                    {
                        case UnitType.Inch:
                            return (value / 2.54);

                        case UnitType.Feet:
                            return ((value / 2.54) / 12.0);

                        case UnitType.Meter:
                            return (value / 100.0);

                        case UnitType.Kilometer:
                            return (value / 100000.0);

                        // 63360 is 5280 * 12 inches per mile, and 72000 is 6000 * 12 inches per
                        // nautical mile.
                        case UnitType.Mile:
                            return ((value / 2.54) / 63360.0);

                        case UnitType.NauticalMile:
                            return ((value / 2.54) / 72000.0);
                    }
                    return value;

                case UnitType.Inch:
                    switch (to)
                    {
                        case UnitType.Centimeter:
                            return (value * 2.54);

                        case UnitType.Feet:
                            return (value / 12.0);

                        case UnitType.Meter:
                            // Inches become feet, then metres: 120 in is 10 ft, which times 0.3048
                            // gives 3.048 m. The kilometre case folds the extra / 1000 into 12000.
                            return ((value / 12.0) * 0.3048);

                        case UnitType.Kilometer:
                            return ((value / 12000.0) * 0.3048);

                        case UnitType.Mile:
                            return (value / 63360.0);

                        case UnitType.NauticalMile:
                            return (value / 72000.0);
                    }
                    return value;

                case UnitType.Feet:
                    switch (to)
                    {
                        case UnitType.Centimeter:
                            return ((value * 12.0) * 2.54);

                        case UnitType.Inch:
                            return (value * 12);

                        case UnitType.Meter:
                            return (value * 0.3048);

                        case UnitType.Kilometer:
                            // 0.0003048 is 0.3048 / 1000, taking feet straight to kilometres: 1000
                            // ft gives 0.3048 km.
                            return (value * 0.0003048);

                        case UnitType.Mile:
                            return (value / 5280.0);

                        case UnitType.NauticalMile:
                            // 6000 ft per nautical mile, so 3000 ft gives 0.5.
                            return (value / 6000.0);
                    }
                    return value;

                // Metre conversions to imperial units multiply by the feet-per-metre factor
                // instead of dividing by 0.3048: 1 m gives 3.280839895 ft, and 3.280839895 / 5280
                // ≈ 0.000621 mi.
                case UnitType.Meter:
                    switch (to)
                    {
                        case UnitType.Centimeter:
                            return (value * 100.0);

                        case UnitType.Inch:
                            // 3.280839895 is feet per metre.
                            return ((value * 3.280839895) * 12.0);

                        case UnitType.Feet:
                            return (value * 3.280839895);

                        case UnitType.Kilometer:
                            return (value / 1000.0);

                        case UnitType.Mile:
                            return ((value * 3.280839895) / 5280.0);

                        case UnitType.NauticalMile:
                            return ((value * 3.280839895) / 6000.0);
                    }
                    return value;

                case UnitType.Kilometer:
                    switch (to)
                    {
                        case UnitType.Centimeter:
                            return (value * 100000.0);

                        case UnitType.Inch:
                            return (((value * 1000.0) * 3.280839895) * 12.0);

                        case UnitType.Feet:
                            return (value * 3280.839895);

                        case UnitType.Meter:
                            return (value * 1000.0);

                        case UnitType.Mile:
                            // 1.609344 km per mile: 10 km gives about 6.2137 mi.
                            return (value / 1.609344);

                        case UnitType.NauticalMile:
                            // Kilometres go through feet: 1 km is 3280.839895 ft, which divided by
                            // 6000 is about 0.5468 nautical miles.
                            return (((value * 1000.0) * 3.280839895) / 6000.0);
                    }
                    return value;

                case UnitType.Mile:
                    switch (to)
                    {
                        case UnitType.Centimeter:
                            // 1 mi is 5280 ft, or 63360 in, which times 2.54 gives 160934.4 cm.
                            return (((value * 5280.0) * 12.0) * 2.54);

                        case UnitType.Inch:
                            return ((value * 5280.0) * 12.0);

                        case UnitType.Feet:
                            return (value * 5280.0);

                        case UnitType.Meter:
                            return ((value * 5280.0) * 0.3048);

                        case UnitType.Kilometer:
                            return (((value * 5280.0) * 0.3048) / 1000.0);

                        case UnitType.NauticalMile:
                            // 5280 / 6000 is 0.88 nautical miles per mile.
                            return ((value * 5280.0) / 6000.0);
                    }
                    return value;

                case UnitType.NauticalMile:
                    switch (to)
                    {
                        case UnitType.Centimeter:
                            // 1 nautical mile is 6000 ft, or 72000 in, or 182880 cm.
                            return (((value * 6000.0) * 12.0) * 2.54);

                        case UnitType.Inch:
                            return (value * 72000.0);

                        case UnitType.Feet:
                            return (value * 6000.0);

                        case UnitType.Meter:
                            return ((value * 6000.0) * 0.3048);

                        case UnitType.Kilometer:
                            return (((value * 6000.0) * 0.3048) / 1000.0);

                        case UnitType.Mile:
                            // 6000 / 5280 ≈ 1.1364 miles per nautical mile.
                            return ((value * 6000.0) / 5280.0);
                    }
                    break;
            }
            return value;
        }

        /// <summary>
        /// Short display name; None and any number outside UnitType match no case and reach the
        /// final return.
        /// </summary>
        public static string Abbreviation(UnitType unit)
        {
            switch (unit)
            {
                case UnitType.Centimeter:
                    return "cm";

                case UnitType.Inch:
                    return "in";

                case UnitType.Feet:
                    return "ft";

                case UnitType.Meter:
                    return "m";

                case UnitType.Kilometer:
                    return "km";

                case UnitType.Mile:
                    return "mi";

                case UnitType.NauticalMile:
                    return "nm";
            }
            return "";
        }

        /// <summary>
        /// Casts by number, the same way as the ConvertUnits overloads.
        /// </summary>
        public static string Abbreviation(PageUnitType unit)
        {
            return Abbreviation((UnitType) unit);
        }

        public static string Abbreviation(DepthUnitType unit)
        {
            return Abbreviation((UnitType) unit);
        }

        public static string Abbreviation(DistanceUnitType unit)
        {
            return Abbreviation((UnitType) unit);
        }

        /// <summary>
        /// The name is lower-cased first, so "KM" and "Km" both match. Only the exact listed
        /// spellings match; surrounding spaces are not trimmed, and anything else gives None, which
        /// makes ConvertUnits throw. A null name throws on ToLower.
        /// </summary>
        public static UnitType UnitValue(string UnitName)
        {
            switch (UnitName.ToLower())
            {
                case "cm":
                case "cms":
                case "centimeter":
                case "centimeters":
                    return UnitType.Centimeter;

                case "in":
                case "inch":
                    return UnitType.Inch;

                case "feet":
                case "ft":
                case "foot":
                    return UnitType.Feet;

                case "m":
                case "meter":
                case "meters":
                    return UnitType.Meter;

                case "km":
                case "kms":
                case "kilometer":
                case "kilometers":
                    return UnitType.Kilometer;

                case "mi":
                case "mile":
                case "miles":
                    return UnitType.Mile;

                case "nm":
                case "nautical mile":
                case "nautical miles":
                    return UnitType.NauticalMile;
            }
            return UnitType.None;
        }
    }
}
