/*
 * Parses area arguments into block rectangles. TryParseArea first tries the x,z,width,height form
 * and then the corner form; each form starts with b, c or r for block, chunk or region units.
 * Chunk and region rectangles are converted to blocks through the given world metrics. Each parser
 * returns false on null, blank or non-matching text and then leaves empty outputs.
 */
namespace Unmined.Cmd;

using System.Text.RegularExpressions;
using Unmined.Geometry;

public static class ParsingTools
{
    /// <summary>
    /// The unit named by the leading letter of an area string.
    /// </summary>
    public enum CoordinateType
    {
        Block,
        Chunk,
        Region
    }

    public static bool TryParseArea(
        string areaStr,
        out BlockRect blockRect,
        WorldMetrics worldMetrics)
    {
        blockRect = BlockRect.Empty;

        if (string.IsNullOrWhiteSpace(areaStr))
        {
            return false;
        }

        // For example, "c(0, 0, 2, 2)" matches the first form, while "b((0,0),(15,15))" fails it
        // and falls through to the corner form.
        if (!TryParseRectXzwh(areaStr, out var type, out IntRect rect))
        {
            if (!TryParseRectLtrb(areaStr, out type, out rect))
            {
                return false;
            }
        }

        // Block coordinates pass through as they are, and chunk or region rectangles depend on the
        // world metrics for their block size.
        blockRect = type switch
        {
            CoordinateType.Block => new BlockRect(rect.X, rect.Z, rect.Width, rect.Height),
            CoordinateType.Chunk => new ChunkRect(rect.X, rect.Z, rect.Width, rect.Height).ToBlockRect(worldMetrics),
            CoordinateType.Region => new RegionRect(rect.X, rect.Z, rect.Width, rect.Height).ToBlockRect(worldMetrics),
            _ => throw new InvalidOperationException()
        };

        return true;
    }

    public static bool TryParseRectXzwh(
        string areaStr,
        out CoordinateType type,
        out IntRect rect)
    {
        rect = IntRect.Empty;
        type = CoordinateType.Block;

        if (string.IsNullOrWhiteSpace(areaStr))
        {
            return false;
        }

        const int TypeIndex = 1;
        const int XIndex = 2;
        const int ZIndex = 3;
        const int WidthIndex = 4;
        const int HeightIndex = 5;

        // Whitespace is allowed around every token and each number may carry a sign, but the unit
        // letter must be lowercase. For example, "r(-1, -1, 2, 2)" gives Region with X -1, Z -1,
        // width 2 and height 2.
        var xzwhRegex =
            new Regex(
                @"^([rcb])\s*\(\s*([+-]?[0-9]\d*|0)\s*,\s*([+-]?[0-9]\d*|0)\s*,\s*([+-]?[0-9]\d*|0)\s*,\s*([+-]?[0-9]\d*|0)\s*\)$");

        Match match = xzwhRegex.Match(areaStr.Trim());

        if (!match.Success)
        {
            return false;
        }

        type = match.Groups[TypeIndex].Value[0] switch
        {
            'b' => CoordinateType.Block,
            'c' => CoordinateType.Chunk,
            'r' => CoordinateType.Region,
            _ => throw new InvalidOperationException()
        };

        // The pattern limits the form of each number but not its size, so int.Parse throws
        // OverflowException for digits beyond the int range.
        rect = new IntRect(
            int.Parse(match.Groups[XIndex].Value),
            int.Parse(match.Groups[ZIndex].Value),
            int.Parse(match.Groups[WidthIndex].Value),
            int.Parse(match.Groups[HeightIndex].Value));

        return true;
    }

    public static bool TryParseRectLtrb(
        string areaStr,
        out CoordinateType type,
        out IntRect rect)
    {
        rect = IntRect.Empty;
        type = CoordinateType.Block;

        if (string.IsNullOrWhiteSpace(areaStr))
        {
            return false;
        }

        const int TypeIndex = 1;
        const int LeftIndex = 2;
        const int TopIndex = 3;
        const int RightIndex = 4;
        const int BottomIndex = 5;

        // The corner form is two parenthesised pairs, (left, top) and (right, bottom), inside the
        // unit letter's parentheses.
        var ltrbRegex =
            new Regex(
                @"^([rcb])\s*\(\s*\(\s*([+-]?[0-9]\d*|0)\s*,\s*([+-]?[0-9]\d*|0)\s*\)\s*,\s*\(\s*([+-]?[0-9]\d*|0)\s*,\s*([+-]?[0-9]\d*|0)\s*\)\s*\)$");

        Match match = ltrbRegex.Match(areaStr.Trim());

        if (!match.Success)
        {
            return false;
        }

        type = match.Groups[TypeIndex].Value[0] switch
        {
            'b' => CoordinateType.Block,
            'c' => CoordinateType.Chunk,
            'r' => CoordinateType.Region,
            _ => throw new InvalidOperationException()
        };

        // Right and bottom are inclusive, so one is added to each before FromLtrb;
        // "b((0,0),(15,15))" passes left 0, top 0, right 16 and bottom 16.
        rect = IntRect.FromLtrb(
            int.Parse(match.Groups[LeftIndex].Value),
            int.Parse(match.Groups[TopIndex].Value),
            int.Parse(match.Groups[RightIndex].Value) + 1, // R and B parameters are inclusive  
            int.Parse(match.Groups[BottomIndex].Value) + 1);

        return true;
    }
}
