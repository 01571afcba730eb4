using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace WhackAMole
{
  /// <summary>
  /// The game: holds the window, the score, the one Random and the sounds, and runs the
  /// SpriteManager that plays the round.
  /// </summary>
  public class Game1 : Microsoft.Xna.Framework.Game
  {
    #region Graphics Variables
    private GraphicsDeviceManager graphics;
    private SpriteBatch spriteBatch;
    private SpriteFont font;
    private SpriteManager spriteManager;
    #endregion

    #region Score and Sound Variables
    private int score = 0;
    private Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
    #endregion

    /// <summary>
    /// The one Random that SpriteManager draws spawn times, holes, sounds and pictures from.
    /// </summary>
    public Random rnd { get; private set; }

    public Game1()
    {
      // SpriteManager lays out its holes and moles for an 800x600 back buffer.
      graphics = new GraphicsDeviceManager(this);
      graphics.PreferredBackBufferWidth = 800;
      graphics.PreferredBackBufferHeight = 600;
      Content.RootDirectory = "Content";
      rnd = new Random();
    }

    protected override void Initialize()
    {
      spriteManager = new SpriteManager(this);
      Components.Add(spriteManager);
      base.Initialize();
    }

    protected override void LoadContent()
    {
      spriteBatch = new SpriteBatch(GraphicsDevice);
      font = Content.Load<SpriteFont>(@"fonts\arial");
    }

    protected override void Draw(GameTime gameTime)
    {
      GraphicsDevice.Clear(Color.CornflowerBlue);
      spriteBatch.Begin();
      spriteBatch.DrawString(font, "Score: " + score, new Vector2(10, 10), Color.DarkBlue);
      spriteBatch.End();
      base.Draw(gameTime);
    }

    #region Score
    public int GetScore
    {
      get { return score; }
    }

    public void AddScore(int amount)
    {
      score += amount;
    }
    #endregion

    /// <summary>
    /// Plays Content/Audio/cueName.wav, loading each sound once.
    /// </summary>
    public void PlayCue(string cueName)
    {
      SoundEffect sound;
      if (!sounds.TryGetValue(cueName, out sound))
      {
        using (Stream stream = TitleContainer.OpenStream(
            Path.Combine(Content.RootDirectory, "Audio", cueName + ".wav")))
        {
          sound = SoundEffect.FromStream(stream);
        }
        sounds.Add(cueName, sound);
      }
      sound.Play();
    }

    /// <summary>
    /// SpriteManager reports the count before it decrements it. The call that passes 1 leaves
    /// the clock at 0, and the round stops there: no mole spawns, moves or is hit after it.
    /// </summary>
    public void TimeLeft(int secondsLeft)
    {
      if (secondsLeft <= 1)
        spriteManager.Enabled = false;
    }
  }
}
