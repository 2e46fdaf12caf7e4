// The game's own color helper: a Color from "RRGGBB" or "RRGGBBAA" hex text.
using System.Globalization;
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    public static class ColorExtension
    {
        public static Color Hex(string hex)
        {
            uint value = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            if (hex.TrimStart('#').Length <= 6)
            {
                value = (value << 8) | 0xFF;
            }
            return new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
        }
    }
}
