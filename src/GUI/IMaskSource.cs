/*
 * Exposes a single read-only Texture2D property, MaskTexture, for implementers to supply.
 */
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI
{
    public interface IMaskSource
    {
        Texture2D MaskTexture { get; }
    }
}
