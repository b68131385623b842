/*
 * SpriteBatch and effect helpers for GUI layers. They tile a texture across a rectangle, place
 * content inside a container by an alignment scalar, and apply an effect's first pass. The two
 * static effect fields are left unset by Load.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
    public static class LayerDrawingHelp
    {
        public static Effect MaskEffect;
        public static Effect StrokeEffect;

        public static void Load(ContentManager c)
        {
        }

        public static void DrawRepeatingImage(this SpriteBatch sb, Texture2D img, Rectangle dest,
            Rectangle source, Color tint, Bool2 repeat)
        {
            int x, y, w, h;

            // Tile counts round up. For example, a destination 100 wide with a source 32 wide
            // gives 4 columns, and Clamp trims the last column to 100 - 96 = 4 pixels so nothing
            // is drawn past dest.
            int xrep = (int)Math.Ceiling((float)dest.Width / source.Width);
            int yrep = (int)Math.Ceiling((float)dest.Height / source.Height);

            for (int xc = 0; xc < xrep; xc++)
            for (int yc = 0; yc < yrep; yc++)
            {
                x = dest.X + (xc * source.Width);
                y = dest.Y + (yc * source.Height);
                w = (int)MathHelper.Clamp(source.Width, 0, dest.Right - x);
                h = (int)MathHelper.Clamp(source.Height, 0, dest.Bottom - y);
                sb.Draw(img, new Rectangle(x, y, w, h),
                    new Rectangle(0, 0, w, h), tint);
            }
        }
        public static Vector2 GetAlignment(this Scalar2 alignmentScalar, Vector2 size, Rectangle container)
        {
            // The scalar receives the space left over on each axis once the content size is taken
            // from the container size.
            return alignmentScalar.ToVector2(container.Width - size.X, container.Height - size.Y);
        }
        public static void Apply(this Effect effect)
        {
            // Only the first pass of the current technique is applied.
            effect.CurrentTechnique.Passes[0].Apply();
        }
    }
}
