/*
 * Wraps a Game and its GraphicsDeviceManager behind IGraphicsManager, giving one place for screen
 * settings, sprite batching, text and sprite drawing, and render targets. The blank pixel, sprite
 * batch and basic effect are created on first access, and the pixel and effect are recreated when
 * found disposed. Screen and display setters only write preferred values to the device manager, so
 * ApplySettings must run for them to take effect. Drawing calls forward to SpriteBatch and belong
 * between Begin2D and End2D.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL;

namespace XEL
{
    public class GraphicsManager : IGraphicsManager
    {
        /// <summary>
        /// Backing field for BlankPixel, a lazily created 1x1 white texture that is rebuilt
        /// whenever it or its device has been disposed.
        /// </summary>
        protected Texture2D _blankPixel;
        protected SpriteBatch _spritebatch;
        protected BasicEffect _basicEffect;

        /// <summary>
        /// The static constructor seeds the shared PreferredSurfaceFormat with SurfaceFormat.Color
        /// before any instance exists.
        /// </summary>
        static GraphicsManager()
        {
            PreferredSurfaceFormat = SurfaceFormat.Color;
        }
        /// <summary>
        /// Stores the game and device manager only, and no sprite batch exists until SpriteBatch is
        /// first read or set.
        /// </summary>
        public GraphicsManager(Game game, GraphicsDeviceManager gdm)
        {
            Game = game;
            DeviceManager = gdm;
        }
        public GraphicsManager(Game game, GraphicsDeviceManager gdm, SpriteBatch sb)
            : this(game, gdm)
        {
            SetSpriteBatch(sb);
        }


        public static SurfaceFormat PreferredSurfaceFormat { get; set; }

        public Texture2D BlankPixel
        {          
            get {
                // A texture tied to a disposed device counts as lost too, so a new one is built on
                // the current Device.
                if (_blankPixel == null || _blankPixel.IsDisposed || _blankPixel.GraphicsDevice.IsDisposed)
                {
                    _blankPixel = new Texture2D(Device, 1, 1);
                    // A single white texel lets a sprite tint produce any solid color when it is
                    // stretched over a rectangle.
                    _blankPixel.SetData(new Color[] { Color.White });
                }
                return _blankPixel; 
            }
        }
        public bool ShowComputerMouse
        {
            get { return Game.IsMouseVisible; }
            set { Game.IsMouseVisible = value; }
        }
        private bool _showGameMouse = true;
        public bool ShowGameMouse { get { return _showGameMouse; } set { _showGameMouse = value; } }
        public MouseCursor Cursor { get; set; }


        public Game Game { get; protected set; }


        /// <summary>
        /// Reading creates an owned batch on demand, so callers can draw without ever calling
        /// SetSpriteBatch.
        /// </summary>
        public SpriteBatch SpriteBatch {
            get {
                if (_spritebatch == null)
                    SetSpriteBatch();
                return _spritebatch;
            }
            set { SetSpriteBatch(value); }
        }
        /// <summary>
        /// True when the batch was created here, and false when a caller supplied it through
        /// SetSpriteBatch(sb) or the setter.
        /// </summary>
        public bool UsesOwnSpriteBatch { get; protected set; }


        public GraphicsDeviceManager DeviceManager { get; protected set; }


        /// <summary>
        /// Read from Game each time, so it follows the game's current device instead of a cached
        /// reference.
        /// </summary>
        public GraphicsDevice Device { get { return Game.GraphicsDevice; } }
        public Viewport Viewport { get { return Device.Viewport; } set { Device.Viewport = value; } }


        public Camera Camera { get; set; }


        public BasicEffect BasicEffect {
            get
            {
                if (_basicEffect == null || _basicEffect.IsDisposed)
                    _basicEffect = new BasicEffect(Device);
                return _basicEffect;
            }
        }
        /// <summary>
        /// The getter reports the live back buffer while the setter writes the preferred width and
        /// truncates the float. For example, setting 1280 over a 1024 buffer still reads 1024 until
        /// ApplySettings runs.
        /// </summary>
        public float ScreenWidth { 
            get { return Device.PresentationParameters.BackBufferWidth; }
            set { DeviceManager.PreferredBackBufferWidth = (int)value; }
        }
        public float ScreenHeight { 
            get { return Device.PresentationParameters.BackBufferHeight; }
            set { DeviceManager.PreferredBackBufferHeight = (int)value; }
        }
        public Vector2 ScreenSize
        {
            get { return new Vector2(ScreenWidth, ScreenHeight); }
            // Writes width and then height through the two setters, so both stay pending until
            // ApplySettings.
            set { ScreenWidth = value.X; ScreenHeight = value.Y; }
        }
        public bool FullScreen { get { return DeviceManager.IsFullScreen; } set { DeviceManager.IsFullScreen = value; } }
        public bool VSync { get { return DeviceManager.SynchronizeWithVerticalRetrace; } set { DeviceManager.SynchronizeWithVerticalRetrace = value; } }
        public bool MultiSampling { get { return DeviceManager.PreferMultiSampling; } set { DeviceManager.PreferMultiSampling = value; } }
        public GraphicsProfile Profile { get { return DeviceManager.GraphicsProfile; } set { DeviceManager.GraphicsProfile = value; } }


        /// <summary>
        /// Replaces the current batch with a new one on Device and marks it as owned.
        /// </summary>
        public void SetSpriteBatch()
        {
            _spritebatch = new SpriteBatch(this.Device);
            UsesOwnSpriteBatch = true;
        }
        /// <summary>
        /// A caller-supplied batch is stored as not owned; null creates an own one.
        /// </summary>
        public void SetSpriteBatch(SpriteBatch sb)
        {
            if (sb != null)
            {
                _spritebatch = sb;
                UsesOwnSpriteBatch = false;
            }
            else
                SetSpriteBatch();           
        }


        /// <summary>
        /// Commits the preferred values written by the screen size, full-screen, VSync,
        /// multisampling and profile setters.
        /// </summary>
        public void ApplySettings() { DeviceManager.ApplyChanges(); }
        public void ToggleFullScreen() { DeviceManager.ToggleFullScreen(); }


        public void Begin2D() { SpriteBatch.Begin(); }
        /// <summary>
        /// Pairs the given sort mode with alpha blending.
        /// </summary>
        public void Begin2D(SpriteSortMode sortMode)
        {
            SpriteBatch.Begin(sortMode, BlendState.AlphaBlend);
        }
        /// <summary>
        /// A custom blend state forces Immediate sorting, so sprites draw as each call is made.
        /// </summary>
        public void Begin2D(BlendState blend)
        {
            SpriteBatch.Begin(SpriteSortMode.Immediate, blend);
        }
        public void Begin2D(SpriteSortMode sortMode, BlendState blend)
        {
            SpriteBatch.Begin(sortMode, blend);
        }
        /// <summary>
        /// Must follow one of the Begin2D calls on the same batch.
        /// </summary>
        public void End2D()
        {
            SpriteBatch.End();
        }

        public void DrawText(SpriteFont font, string text, float x, float y, Color color, float scale)
        {
            SpriteBatch.DrawString(font, text, x, y, color, scale);
        }
        public void DrawText(SpriteFont font, string text, float x, float y, IColor color, float scale)
        {
            SpriteBatch.DrawString(font, text, x, y, color, scale);
        }
        public void DrawText(SpriteFont font, string text, float x, float y, Color color)
        {
            SpriteBatch.DrawString(font, text, x, y, color);
        }
        public void DrawText(SpriteFont font, string text, float x, float y, IColor color)
        {
            SpriteBatch.DrawString(font, text, x, y, color);
        }
        public void DrawText(string text, float x, float y, IColor color)
        {
            SpriteBatch.DrawString(text, x, y, color);
        }
        public void DrawText(string text, float x, float y, Color color)
        {
            SpriteBatch.DrawString(text, x, y, color);
        }
        /// <summary>
        /// Overloads without a font argument either pass Xel.Assets.DefaultFont or call a font-less
        /// DrawString overload on the batch.
        /// </summary>
        public void DrawText(string text, Vector2 pos, Color color)
        {
            SpriteBatch.DrawString(Xel.Assets.DefaultFont, text, pos, color);
        }
        public void DrawText(SpriteFont font, string text, Vector2 pos, IColor color)
        {
            // The IColor is converted with ToXNA here, while the other IColor overloads pass it
            // straight to DrawString.
            SpriteBatch.DrawString(font, text, pos, color.ToXNA());
        }
        public void DrawText(string text, Vector2 pos, IColor color)
        {
            SpriteBatch.DrawString(Xel.Assets.DefaultFont, text, pos, color);
        }

        public void DrawSprite(Texture2D texture, Rectangle destination)
        {
            // A white tint draws the texture in its own colors.
            SpriteBatch.Draw(texture, destination, Color.White);
        }
        public void DrawSprite(Texture2D texture, Rectangle destination, Color color)
        {
            SpriteBatch.Draw(texture, destination, color);
        }
        public void DrawSprite(Texture2D texture, Vector2 position)
        {
            SpriteBatch.Draw(texture, position, Color.White);
        }
        public void DrawSprite(Texture2D texture, Vector2 position, Color color)
        {
            SpriteBatch.Draw(texture, position, color);
        }
        /// <summary>
        /// A null source rectangle draws the whole texture.
        /// </summary>
        public void DrawSprite(Texture2D texture, Rectangle destination, Rectangle? source)
        {
            SpriteBatch.Draw(texture, destination, source, Color.White);
        }
        public void DrawSprite(Texture2D texture, Rectangle destination, Rectangle? source, Color color)
        {
            SpriteBatch.Draw(texture, destination, source, color);
        }
        public void DrawSprite(Texture2D texture, Vector2 position, Rectangle? source)
        {
            SpriteBatch.Draw(texture, position, source, Color.White);
        }
        public void DrawSprite(Texture2D texture, Vector2 position, Rectangle? source, Color color)
        {
            SpriteBatch.Draw(texture, position, source, color);
        }
        public void DrawSprite(Texture2D texture, Rectangle destination, Rectangle? source, Color color, float rotation, Vector2 origin, SpriteEffects flipMode, float layerDepth)
        {
            SpriteBatch.Draw(texture, destination, source, color, rotation, origin, flipMode, layerDepth);
        }


        /// <summary>
        /// Delegates to a BeginRenderTarget method on Device with the requested size and clear
        /// color, and the returned target is later passed to EndRenderTarget.
        /// </summary>
        public RenderTarget2D BeginRenderTarget(int width, int height, Color clearColor)
        {
            return Device.BeginRenderTarget(width, height, clearColor);
        }
        public Texture2D EndRenderTarget(RenderTarget2D rt)
        {
            return Device.EndRenderTarget(rt);
        }

    }
}
