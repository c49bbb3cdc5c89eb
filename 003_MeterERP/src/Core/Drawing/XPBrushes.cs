/*
 * Static factories that each return a new LinearGradientBrush over the given rectangle, painted
 * with a fixed ColorBlend instead of the two constructor colours. The factories differ only in
 * their colour and position arrays. All but GetXPStyleBrushSchedule take the gradient direction
 * from gMode. Each call allocates a brush that the caller owns and must dispose, since nothing
 * here is cached.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MeterERP.Core.Drawing
{
    public class XPBrushes
    {
        public static LinearGradientBrush GetXPStyleBlack(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            // The positions array must match the colours in count, start at 0.0 and end at 1.0;
            // otherwise setting InterpolationColors throws ArgumentException.
            Color[] colors = new Color[6] { Color.FromName("White"), Color.FromName("WhiteSmoke"), Color.FromName("Gray"), Color.FromName("Black"), Color.FromName("Gainsboro"), Color.FromName("White") };
            // Gray at 0.55 and Black at 0.561 are about one percent apart. On a 100-pixel vertical
            // brush the colour changes from gray to black within about one pixel, giving a hard
            // edge across the middle.
            float[] positions = new float[6] { 0.0f, 0.1f, 0.55f, 0.561f, 0.95f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(6);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            // The rectangle must have non-zero width and height, since LinearGradientBrush rejects
            // an empty rectangle; these factories do not widen it the way DrawBlack does.
            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            // Assigning InterpolationColors replaces the White-to-Green pair from the constructor,
            // so only the blend colours appear.
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushBlue1(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            // The four-argument FromArgb at the end takes alpha first. The last stop is therefore
            // drawn with alpha 90 and lets the background show through near the far edge.
            Color[] colors = new Color[6] { Color.FromArgb( 255,255,255 ), Color.FromArgb( 213,  218,  244 ), Color.FromArgb( 12, 37, 165 ), Color.FromArgb( 73, 121, 218  ), Color.FromArgb( 228,  242,  248 ), Color.FromArgb( 90, 255, 255, 255  ) };
            float[] positions = new float[6] { 0.0f, 0.1f, 0.55f, 0.561f, 0.95f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(6);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushBlue2(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            // Three stops at 0, 0.5 and 1 with the same outer colour give a band that mirrors
            // around the centre line. Blue3, Gray1, Gray2 and Orange1 follow the same three-stop
            // layout with other colours.
            Color[] colors = new Color[3] { Color.FromName("LightSteelBlue"), Color.FromName("White"), Color.FromName("LightSteelBlue") };
            float[] positions = new float[3] { 0.0f, 0.5f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(3);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushBlue3(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            // Every stop has alpha 100, so the whole brush is partly transparent over what is
            // already drawn.
            Color[] colors = new Color[3] { Color.FromArgb( 100,  255,  255,  255  ), Color.FromArgb(100, 0, 0, 255 ), Color.FromArgb( 100, 255,255,255  ) };
            float[] positions = new float[3] { 0.0f, 0.5f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(3);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushBlue4(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            // A two-stop blend at 0 and 1 equals a plain two-colour gradient; Gray3, Orange2 and
            // Schedule use the same form.
            Color[] colors = new Color[2] {  Color.FromArgb(  255,255,255  ), Color.FromArgb( 112,  145,  103  ) };
            float[] positions = new float[2] { 0.0f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(2);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushGray1(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            Color[] colors = new Color[3] { Color.FromName("White"), Color.FromName("DarkGray"), Color.FromName("White") };
            float[] positions = new float[3] { 0.0f, 0.5f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(3);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushGray2(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            Color[] colors = new Color[3] { Color.FromName("Silver"), Color.FromName("White"), Color.FromName("Silver") };
            float[] positions = new float[3] { 0.0f, 0.5f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(3);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushGray3(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            Color[] colors = new Color[2] { Color.FromName("WhiteSmoke"), Color.FromName("Silver") };
            float[] positions = new float[2] { 0.0f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(2);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushOrange1(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            Color[] colors = new Color[3] { Color.FromName("Wheat"), Color.FromName("White"), Color.FromName("Wheat") };
            float[] positions = new float[3] { 0.0f, 0.5f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(3);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushOrange2(Rectangle gClientRectangle, LinearGradientMode gMode)
        {
            // Both stops carry alpha, 150 and 100, so this brush blends with the background along
            // its whole length.
            Color[] colors = new Color[2] { Color.FromArgb( 150,  255,  255,  255  ), Color.FromArgb( 100,  60,  208,  255 ) };
            float[] positions = new float[2] { 0.0f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(2);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, gMode);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }

        public static LinearGradientBrush GetXPStyleBrushSchedule(Rectangle gClientRectangle)
        {
            Color[] colors = new Color[2] { Color.FromName("White"), Color.FromArgb(200, 255, 170, 50) };
            float[] positions = new float[2] { 0.0f, 1.0f };
            ColorBlend colorBlend = new ColorBlend(2);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;

            // The direction is fixed to Vertical here, so the blend runs from White at the top
            // edge to the last colour at the bottom edge.
            LinearGradientBrush TempBrush = new LinearGradientBrush(gClientRectangle, Color.White, Color.Green, LinearGradientMode.Vertical);
            TempBrush.InterpolationColors = colorBlend;
            return TempBrush;
        }
    }
}
