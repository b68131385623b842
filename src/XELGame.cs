/*
 * Connects the XNA game loop to Xel. It creates the graphics device manager, initializes Xel in
 * LoadContent, forwards each Update and Draw to Xel after recording the elapsed seconds, and
 * unloads Xel's assets at shutdown. The recorded times feed the per-second rate properties,
 * alongside settings for the target frame rate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XEL
{
  public class XELGame : Game
  {
    #region responding to events in XNA lifecycle
    public GraphicsDeviceManager GDM { get; protected set; }
    public XELGame()
    {
      GDM = new GraphicsDeviceManager(this);
      Content.RootDirectory = "Content";
    }

    protected override void Initialize()
    {
      base.Initialize();
    }

    protected override void LoadContent()
    {
      // XNA calls LoadContent from base.Initialize, once the graphics device exists.
      Xel.Initialize(this, GDM);
      base.LoadContent();
    }

    protected override void UnloadContent()
    {
      Xel.Assets.Unload();
    }

    protected override void Update(GameTime gameTime)
    {
      DeltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
      Xel.Update(gameTime);
      base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
      DrawTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
      Xel.UpdateDraw(gameTime);
      base.Draw(gameTime);
    }
    #endregion

    #region timing properties
    public float DeltaTime { get; set; }
    public int UpdatesPerSecond { get { return (int)UpdatesPerSecondFloat; } }
    /// <summary>
    /// Reciprocal of the last update's duration: 0.015 s gives 66.67, which UpdatesPerSecond
    /// truncates to 66, while DrawsPerSecond would round the same value to 67.
    /// </summary>
    public float UpdatesPerSecondFloat { get { return 1f / DeltaTime; } }
    public float DrawTime { get; set; }
    public int DrawsPerSecond { get { return (int)Math.Round(DrawsPerSecondFloat); } }
    public float DrawsPerSecondFloat { get { return 1f / DrawTime; } }
    #endregion

    #region timing behavior
    public int FPS { get { return DrawsPerSecond; } }
    public virtual bool IsActive_Real { get { return IsActive; }  }
    // window management
    public float TargetFPS {
      get {
        return (float)(1000.0 / TargetElapsedTime.TotalMilliseconds);
      }
      set {
        // Stored as a frame duration: 60 becomes 1000 / 60 ms, and the getter inverts it back.
        TargetElapsedTime = TimeSpan.FromMilliseconds(1000f / value);
      }
    }
    public float TargetElapsedTimeFloat {
      get { return (float)TargetElapsedTime.TotalSeconds;  }
      set { TargetElapsedTime = TimeSpan.FromSeconds(value);  }
    }
    #endregion
  }
}
