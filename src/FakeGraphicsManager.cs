/*
 * Satisfies IGraphicsManager without doing any graphics work. The rendering, sprite-batch and
 * setup members throw InvalidOperationException, the display toggles read fixed values and drop
 * writes, and only a few properties keep state. The game passed to the constructor is the only
 * link to a real device, which is reached through Device. Cursor, Camera, ScreenWidth and
 * ScreenHeight are plain stored values, and ScreenSize packs and unpacks the last two. Code given
 * this manager can read sizes, the device and the profile, but any draw, begin/end or settings
 * call fails at once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace XEL
{
    /// <summary>
    /// State is limited to the Game reference, Cursor, Camera and the two screen dimensions.
    /// Callers must keep to the members that do not throw, because every method in the Methods
    /// region raises InvalidOperationException.
    /// </summary>
    public class FakeGraphicsManager : IGraphicsManager
    {
        #region Properties
        public Texture2D BlankPixel
        {
            // Reading BlankPixel throws, so no texture is ever handed out and callers cannot draw
            // with a blank pixel through this manager.
            get { throw new InvalidOperationException("Cannot access BlankPixel");  }
        }

        public bool ShowComputerMouse
        {
            // The getter returns false, and the empty setter discards the value. Assigning true
            // and then reading back still gives false.
            get { return false;  }
            set { }
        }

        public bool ShowGameMouse
        {
            // Behaves like ShowComputerMouse: reads give false and writes are ignored.
            get { return false; }
            set { }
        }

        /// <summary>
        /// Holds whatever cursor is assigned. Nothing in this class reads it back.
        /// </summary>
        public MouseCursor Cursor { get; set; }

        /// <summary>
        /// The protected setter lets the constructor or a subclass assign the game. Outside callers
        /// can only read it.
        /// </summary>
        public Microsoft.Xna.Framework.Game Game { get;  protected set; }

        public SpriteBatch SpriteBatch
        {
            // Reading the sprite batch throws, so no batch is ever exposed.
            get { throw new InvalidOperationException("Cannot retrieve SpriteBatch"); }
            // The setter forwards to SetSpriteBatch(SpriteBatch), which throws. Assigning fails
            // just as reading does.
            set { SetSpriteBatch(value); }
        }

        public bool UsesOwnSpriteBatch
        {
            get { return false;  }
        }

        /// <summary>
        /// Reading DeviceManager throws, so callers get no device manager through this class.
        /// </summary>
        public Microsoft.Xna.Framework.GraphicsDeviceManager DeviceManager
        {
            get { throw new InvalidOperationException("Cannot access DeviceManager"); }
        }

        public GraphicsDevice Device
        {
            // Delegates to the game given to the constructor. If that game was null, reading
            // Device raises NullReferenceException.
            get { return Game.GraphicsDevice; }
        }

        /// <summary>
        /// Plain storage for the camera, with no checks and no side effects.
        /// </summary>
        public Camera Camera { get; set; }

        public BasicEffect BasicEffect
        {
            get { throw new InvalidOperationException("Cannot access BasicEffect from FakeGraphicsManager"); }
        }

        /// <summary>
        /// ScreenWidth and ScreenHeight start at 0 and are stored independently. They are not tied
        /// to any real window or back buffer.
        /// </summary>
        public float ScreenWidth { get; set; }

        public float ScreenHeight { get; set; }

        public Microsoft.Xna.Framework.Vector2 ScreenSize
        {
            // Builds a new Vector2 on each read, so width 800 and height 600 give (800, 600).
            // Because Vector2 is a struct, changing the returned value leaves the stored fields
            // alone.
            get { return new Microsoft.Xna.Framework.Vector2(ScreenWidth, ScreenHeight); }
            set
            {
                // The setter splits the vector back into the two stored floats, X into ScreenWidth
                // and Y into ScreenHeight.
                ScreenWidth = value.X;
                ScreenHeight = value.Y;
            }
        }

        public bool FullScreen
        {
            // FullScreen, VSync and MultiSampling all read false, and their setters drop the
            // assigned value.
            get { return false; }
            set { }
        }

        public bool VSync
        {
            get { return false; }
            set { }
        }

        public bool MultiSampling
        {
            get { return false; }
            set { }
        }

        public GraphicsProfile Profile
        {
            // Reports GraphicsProfile.Reach no matter what was assigned, because the setter
            // ignores its value.
            get { return GraphicsProfile.Reach; }
            set { }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the game without a null check. Device relies on this reference later.
        /// </summary>
        public FakeGraphicsManager(Microsoft.Xna.Framework.Game game)
        {
            Game = game;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both SetSpriteBatch overloads throw, so no batch can be attached.
        /// </summary>
        public void SetSpriteBatch()
        {
            throw new InvalidOperationException("Cannot SetSpriteBatch");
        }
        public void SetSpriteBatch(SpriteBatch sb)
        {
            throw new InvalidOperationException("Cannot SetSpriteBatch");
        }
        /// <summary>
        /// Throws rather than applying anything. The settings properties keep no values to apply
        /// anyway.
        /// </summary>
        public void ApplySettings()
        {
            throw new InvalidOperationException("Cannot ApplySettings in FakeGraphicsManager");
        }
        public void ToggleFullScreen()
        {
            // Switching to full screen is refused with an exception, in line with FullScreen
            // staying false.
            throw new InvalidOperationException("Cannot ToggleFullScreen in FakeGraphicsManager");
        }
        /// <summary>
        /// All four Begin2D overloads throw, whatever sort mode or blend state is passed, so no 2D
        /// batch is ever opened.
        /// </summary>
        public void Begin2D()
        {
            throw new InvalidOperationException("Cannot Begin2D in FakeGraphicsManager");
        }
        public void Begin2D(SpriteSortMode sortMode)
        {
            throw new InvalidOperationException("Cannot Begin2D in FakeGraphicsManager");
        }
        public void Begin2D(BlendState blend)
        {
            throw new InvalidOperationException("Cannot Begin2D in FakeGraphicsManager");
        }
        public void Begin2D(SpriteSortMode sortMode, BlendState blend)
        {
            throw new InvalidOperationException("Cannot Begin2D in FakeGraphicsManager");
        }
        /// <summary>
        /// End2D also throws, so a Begin2D/End2D pair cannot be run through this manager.
        /// </summary>
        public void End2D()
        {
            throw new InvalidOperationException("Cannot Begin2D in FakeGraphicsManager");
        }

        /// <summary>
        /// Every DrawText overload throws, whether the colour comes as an XNA Color or an IColor
        /// and whether or not a font or scale is given.
        /// </summary>
        public void DrawText(SpriteFont font, string text, float x, float y, Microsoft.Xna.Framework.Color color, float scale)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(SpriteFont font, string text, float x, float y, IColor color, float scale)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(SpriteFont font, string text, float x, float y, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(SpriteFont font, string text, float x, float y, IColor color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(string text, float x, float y, IColor color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(string text, float x, float y, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(string text, Microsoft.Xna.Framework.Vector2 pos, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(SpriteFont font, string text, Microsoft.Xna.Framework.Vector2 pos, IColor color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }
        public void DrawText(String text, Microsoft.Xna.Framework.Vector2 pos, IColor color)
        {
            throw new InvalidOperationException("Cannot DrawText in FakeGraphicsManager");
        }

        /// <summary>
        /// Every DrawSprite overload throws, from the plain texture-and-destination form to the
        /// full rotation, origin, flip and depth form.
        /// </summary>
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Rectangle destination)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }

        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Rectangle destination, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Vector2 position)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }

        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Rectangle destination, Microsoft.Xna.Framework.Rectangle? source)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Rectangle destination, Microsoft.Xna.Framework.Rectangle? source, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Rectangle? source)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Rectangle? source, Microsoft.Xna.Framework.Color color)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }
        public void DrawSprite(Texture2D texture, Microsoft.Xna.Framework.Rectangle destination, Microsoft.Xna.Framework.Rectangle? source,
            Microsoft.Xna.Framework.Color color, float rotation, Microsoft.Xna.Framework.Vector2 origin, SpriteEffects flipMode, float layerDepth)
        {
            throw new InvalidOperationException("Cannot DrawSprite in FakeGraphicsManager");
        }

        /// <summary>
        /// No render target is created. The call throws before the width, height or clear colour
        /// are used.
        /// </summary>
        public RenderTarget2D BeginRenderTarget(int width, int height, Microsoft.Xna.Framework.Color clearColor)
        {
            throw new InvalidOperationException("Cannot BeginRenderTarget in FakeGraphicsManager");
        }
        /// <summary>
        /// EndRenderTarget throws as well, so no render-to-texture round trip can finish.
        /// </summary>
        public Texture2D EndRenderTarget(RenderTarget2D rt)
        {
            throw new InvalidOperationException("Cannot EndRenderTarget in FakeGraphicsManager");
        }
        #endregion
    }
}
