/*
 * Static hub holding the running game, its input, graphics and asset managers, and the frame
 * timings that other code reads. One of the Initialize overloads must run before Graphics or Input
 * is used, since drawing helpers reach the device and sprite batch through it, and GUI is set
 * separately. Update stores the update step and forwards it to Input, and UpdateDraw stores the
 * draw step.
 */
using System;
using XEL.Graphics;
using XEL.Input;
using XEL.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL.GUI;

namespace XEL
{
    public static class Xel
    {
        static float simGameSpeed = 1f;
        /// <summary>
        /// Clamped to 0..100. At 0, GameTime is 0 and the game stands still.
        /// </summary>
        public static float SimulatedGameSpeed { get { return simGameSpeed; } set { simGameSpeed = MathHelper.Clamp(value, 0f, 100f); } }
        /// <summary>
        /// Multiplies, so a speed of 2 doubles GameTime: 0.016 s per update becomes 0.032.
        /// </summary>
        public static float GameTime { get { return DeltaTime * SimulatedGameSpeed; } }
        public static float DeltaTime { get; set; }
        /// <summary>
        /// This value truncates while DrawsPerSecond rounds: a step of 0.017 s gives 58.8, so 58
        /// updates but 59 draws for the same step.
        /// </summary>
        public static int UpdatesPerSecond { get { return (int)UpdatesPerSecondFloat; } }
        /// <summary>
        /// Before the first Update, DeltaTime is 0, and 1f / 0 is positive infinity.
        /// </summary>
        public static float UpdatesPerSecondFloat { get { return 1f / DeltaTime; } }

        public static float DrawTime { get; set; }
        public static int DrawsPerSecond { get { return (int)Math.Round(DrawsPerSecondFloat); } }
        public static float DrawsPerSecondFloat { get { return 1f / DrawTime; } }

        public static int FPS { get { return DrawsPerSecond; } }
        public static Game Game { get; set; }
        public static XELGame XELGame { get { return Game is XELGame ? Game as XELGame: null; } }
        public static InputManager Input { get; set; }
        public static IGraphicsManager Graphics { get; set; }
        public static AssetManager Assets { get; set; }
        public static GUIManager GUI { get; set; }

        [Obsolete("Use Global.Particles instead in Yargis.")]
        public static Object Particles { get; set; }

        public static void Initialize(Game game, GraphicsDeviceManager gdm)
        {
            Game = game;
            Input = new InputManager();
            Graphics = new GraphicsManager(game, gdm);
            Assets = new AssetManager(game.Content);
        }

        public static void Initialize(Game game, IGraphicsManager graphics, InputManager input, AssetManager assets)
        {
            Game = game;
            Input = input;
            Graphics = graphics;
            Assets = assets;
        }

        public static void Update(GameTime gameTime)
        {
            DeltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Input is skipped when null, as after the four-argument Initialize is given no
            // InputManager.
            if (Input != null)
                Input.Update(DeltaTime);
        }

        public static void UpdateDraw(GameTime gameTime)
        {
            DrawTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public static GameType GameAs<GameType>() where GameType : Game
        {
            // This is a direct cast, so asking for the wrong game type throws
            // InvalidCastException.
            return (GameType)Game;
        }
    }
}
