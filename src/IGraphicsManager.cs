/*
 * Defines the graphics contract for a game: device and settings access, sprite batch ownership,
 * mouse display, camera, and 2D text, sprite and render-target drawing. GraphicsManager implements
 * it by staging setting writes on the device manager, committing them in ApplySettings, and
 * forwarding drawing calls to its SpriteBatch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL
{
    public interface IGraphicsManager
    {
        Texture2D BlankPixel { get; }

        #region Mouse Settings
        bool ShowComputerMouse { get; set; }
        bool ShowGameMouse { get; set; }
        MouseCursor Cursor { get; set; }
        #endregion

        Game Game { get; }

        #region SpriteBatch Management
        /// <summary>
        /// The setter accepts an external batch, and reading may create one lazily, as
        /// GraphicsManager does.
        /// </summary>
        SpriteBatch SpriteBatch { get; set; }
        /// <summary>
        /// Lets callers tell whether the current batch was created by the manager or handed in from
        /// outside.
        /// </summary>
        bool UsesOwnSpriteBatch { get; }
        #endregion

        #region GraphicsDeviceManager
        GraphicsDeviceManager DeviceManager { get;  }
        GraphicsDevice Device { get;  }
        #endregion

        #region Camera
        Camera Camera { get; set; }
        #endregion

        #region Misc
        BasicEffect BasicEffect { get; }
        #endregion

        #region Settings
        /// <summary>
        /// Setters may only stage values and ApplySettings commits them, so getters can lag until
        /// that call.
        /// </summary>
        float ScreenWidth { get; set; }
        float ScreenHeight { get; set; }
        Vector2 ScreenSize { get; set; }
        bool FullScreen { get; set; }
        bool VSync { get; set; }
        bool MultiSampling { get; set; }
        GraphicsProfile Profile { get; set; }
        #endregion

        #region Management
        void SetSpriteBatch();
        void SetSpriteBatch(SpriteBatch sb);
        void ApplySettings();
        void ToggleFullScreen();
        #endregion

        #region Drawing
        /// <summary>
        /// Every DrawText and DrawSprite call needs a batch opened by one of these Begin2D
        /// overloads and closed by End2D.
        /// </summary>
        void Begin2D();
        void Begin2D(SpriteSortMode sortMode);
        void Begin2D(BlendState blend);
        void Begin2D(SpriteSortMode sortMode, BlendState blend);
        void End2D();

        void DrawText(SpriteFont font, string text, float x, float y, Color color, float scale);
        void DrawText(SpriteFont font, string text, float x, float y, IColor color, float scale);
        void DrawText(SpriteFont font, string text, float x, float y, Color color);
        void DrawText(SpriteFont font, string text, float x, float y, IColor color);
        void DrawText(string text, float x, float y, IColor color);
        void DrawText(string text, float x, float y, Color color);
        void DrawText(string text, Vector2 pos, Color color);
        void DrawText(SpriteFont font, string text, Vector2 pos, IColor color);
        void DrawText(string text, Vector2 pos, IColor color);

        void DrawSprite(Texture2D texture, Rectangle destination);
        void DrawSprite(Texture2D texture, Rectangle destination, Color color);
        void DrawSprite(Texture2D texture, Vector2 position);
        void DrawSprite(Texture2D texture, Vector2 position, Color color);
        void DrawSprite(Texture2D texture, Rectangle destination, Rectangle? source);
        void DrawSprite(Texture2D texture, Rectangle destination, Rectangle? source, Color color);
        void DrawSprite(Texture2D texture, Vector2 position, Rectangle? source);
        void DrawSprite(Texture2D texture, Vector2 position, Rectangle? source, Color color);
        void DrawSprite(Texture2D texture, Rectangle destination, Rectangle? source, Color color, float rotation, Vector2 origin, SpriteEffects flipMode, float layerDepth);
        #endregion

        #region RenderTarget Utility
        /// <summary>
        /// A target opened here is closed by passing it to EndRenderTarget, which returns a
        /// Texture2D.
        /// </summary>
        RenderTarget2D BeginRenderTarget(int width, int height, Color clearColor);
        Texture2D EndRenderTarget(RenderTarget2D rt);
        #endregion
    }
}
