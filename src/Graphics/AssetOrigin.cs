/*
 * Names three asset origins: Content, InMemory and BlankPixel.
 */
namespace XEL.Graphics
{
    public enum AssetOrigin
    {
        Content,
        InMemory,
        BlankPixel
    }
}
