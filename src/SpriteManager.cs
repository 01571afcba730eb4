/*
 * Runs a timed whack-a-mole round as a drawable game component. It counts down the clock and
 * adjusts mole speed and spawn rate from the player's score per second. It also spawns moles into
 * free holes, moves them up and back down, scores arrow-key hits, and draws the holes, moles,
 * timer and hit pictures. Each Update ticks the clock at most once per second, runs the spawn
 * timer, plays the countdown cues, then updates the sprites. Hole occupancy is shared through
 * spriteLocation: SpawnEnemy marks a hole true, and both removal paths set it back to false. Game
 * is cast to Game1 for random numbers, scores, cues and the time display.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace WhackAMole
{
  public class SpriteManager : Microsoft.Xna.Framework.DrawableGameComponent
  {
    /// <summary>
    /// Live moles; each leaves the list either when hit or when it sinks past its removal line.
    /// </summary>
    private List<Sprite> spriteList = new List<Sprite>();
    /// <summary>
    /// Hit pictures, each dropped once game time passes its expiry.
    /// </summary>
    private List<Sprite> crashBoxList = new List<Sprite>();
    private List<String> deathSounds = new List<String>();

    #region Hashtables and ArrayLists
    /// <summary>
    /// The four hit textures loaded in LoadContent; each hit picks one at random.
    /// </summary>
    private ArrayList crashBoxes = new ArrayList();
    /// <summary>
    /// Maps each hole name to whether a mole is in it; the keys must match the location strings
    /// used by SpawnEnemy and UpdateSprites.
    /// </summary>
    private Hashtable spriteLocation = new Hashtable();
    #endregion

    #region Miscellaneous Variables
    private SpriteBatch spriteBatch;
    #endregion

    #region SpriteEnemy Spawn Variables
    /// <summary>
    /// Bounds in milliseconds for the random delay between spawns; Update narrows them while the
    /// player scores well and widens them again when the player falls behind.
    /// </summary>
    private int enemySpawnMinMilliseconds = 350;
    private int enemySpawnMaxMilliseconds = 550;
    int nextSpawnTime = 0;
    #endregion

    #region Direction and Movement Variables 
    /// <summary>
    /// Y speed given to each new mole, in pixels per frame; a negative value means upward. A mole
    /// keeps the speed it was spawned with, so changes here affect only later moles.
    /// </summary>
    private float movingSpeed = -0.3f;
    #endregion

    #region Timing Variables
    private float percent;
    /// <summary>
    /// The clock ticks only when the seconds value moves past this, so the clock ticks once per
    /// second even though Update runs many times per second.
    /// </summary>
    private int lastSecond = 0;
    private int currentSecond = 0;
    /// <summary>
    /// Remaining time: the first tick passes 31 to TimeLeft because of the post-decrement, while
    /// Draw shows the value after the decrement.
    /// </summary>
    private int totalSeconds = 31;
    #endregion

    #region Texture2D variables
    private Texture2D leftHole;
    private Texture2D rightHole;
    private Texture2D topHole;
    private Texture2D bottomHole;
    private Texture2D splat;
    private Texture2D boom;
    private Texture2D pow;
    private Texture2D whack;
    #endregion

    #region Debug the Game
    /// <summary>
    /// When true, Draw also shows the current speed and percent.
    /// </summary>
    private bool debug = false;
    /// <summary>
    /// These flags keep each countdown cue to a single play, because totalSeconds holds each value
    /// for many frames.
    /// </summary>
    private bool playedOne = false;
    private bool playedTwo = false;
    private bool playedThree = false;
    private bool playedFour = false;
    private bool playedFive = false;
    #endregion

    #region Timing the Mole's disappearance
    double currentMilliseconds;
    /// <summary>
    /// Earliest time in milliseconds at which another hit can count. All four keys share it, so a
    /// held key can score again only after keyRepeatOffset.
    /// </summary>
    double nextAllowedKey = 0;
    int keyRepeatOffset = 150;
    #endregion

    public SpriteManager(Game game)
    : base(game)
    {
    }

    public override void Initialize()
    {
      // DrawableGameComponent.Initialize calls LoadContent, so the content and tables exist before
      // ResetSpawnTime picks the first delay.
      base.Initialize();
      ResetSpawnTime();
    }

    protected override void LoadContent()
    {
      spriteBatch = new SpriteBatch(Game.GraphicsDevice);
      leftHole = Game.Content.Load<Texture2D>(@"Images\wam-half-left_circle");
      rightHole = Game.Content.Load<Texture2D>(@"Images\wam-half-right_circle");
      topHole = Game.Content.Load<Texture2D>(@"Images\wam-half-top_circle");
      bottomHole = Game.Content.Load<Texture2D>(@"Images\wam-half-bottom_circle");
      splat = Game.Content.Load<Texture2D>(@"Images\wam-splat");
      boom = Game.Content.Load<Texture2D>(@"Images\wam-boom");
      pow = Game.Content.Load<Texture2D>(@"Images\wam-pow");
      whack = Game.Content.Load<Texture2D>(@"Images\wam-whack");
      crashBoxes.Add(splat);
      crashBoxes.Add(boom);
      crashBoxes.Add(pow);
      crashBoxes.Add(whack);
      // All four holes start free; Hashtable.Add throws on a repeated key, so this setup must run
      // only once.
      spriteLocation.Add("bottom", false);
      spriteLocation.Add("top", false);
      spriteLocation.Add("left", false);
      spriteLocation.Add("right", false);
      deathSounds.Add("wam-eww-death");
      deathSounds.Add("wam-ohh-death");
      deathSounds.Add("wam-weh-death");
      deathSounds.Add("wam-eh-eww");
      base.LoadContent();
    }

    public override void Update(GameTime gameTime)
    {
      // Seconds is the seconds component of TotalGameTime (0 to 59), not the whole elapsed time.
      currentSecond = gameTime.TotalGameTime.Seconds;
      
      // The > 0 test skips the first second, which also keeps the division below from dividing by
      // zero.
      if (gameTime.TotalGameTime.Seconds > 0 && ((lastSecond + 1) <= currentSecond))
      {
        lastSecond = currentSecond;
        ((Game1)Game).TimeLeft(totalSeconds--);
        // Score per elapsed second: a score of 12 at second 10 gives 1.2.
        percent = (float)((Game1)Game).GetScore / gameTime.TotalGameTime.Seconds;
        // Once speed reaches -5 or faster, no branch runs, so neither speed nor spawn delay
        // changes again.
        if (movingSpeed <= -5)
        {
        }
        else if (percent > 1)
        {
          // Trace with percent 1.2: speed goes from -0.3 to -0.6, and while the bounds stay above
          // 75 and 200 the window shifts from 350–550 to 325–525.
          movingSpeed += -.3f;
          if (enemySpawnMinMilliseconds > 75 && enemySpawnMaxMilliseconds > 200)
          {
            enemySpawnMinMilliseconds -= 25;
            enemySpawnMaxMilliseconds -= 25;
          }
        }
        else if (percent > .75)
        {
          // Middle tier: smaller speed step, and the spawn window stops shrinking at higher floors
          // than the top tier's.
          movingSpeed += -.2f;
          if (enemySpawnMinMilliseconds > 125 && enemySpawnMaxMilliseconds > 250)
          {
            enemySpawnMinMilliseconds -= 15;
            enemySpawnMaxMilliseconds -= 15;
          }
        }
        else if (percent > .5)
        {
          // Lowest rising tier; a percent of exactly 0.5 matches no branch and changes nothing.
          movingSpeed += -.1f;
          if (enemySpawnMinMilliseconds > 175 && enemySpawnMaxMilliseconds > 300)
          {
            enemySpawnMinMilliseconds -= 10;
            enemySpawnMaxMilliseconds -= 10;
          }
        }
        else if (percent < .5 && movingSpeed < -.3f)
        {
          // Subtracting a negative slows moles by 0.1, but only while they are faster than the
          // starting -0.3. The spawn window jumps straight back to 300–550.
          movingSpeed -= -.1f;
          enemySpawnMinMilliseconds = 300;
          enemySpawnMaxMilliseconds = 550;
        }
      }

      // Counts down by this frame's elapsed milliseconds.
      nextSpawnTime -= gameTime.ElapsedGameTime.Milliseconds;

      // A spawn happens only once the countdown goes below zero; a new random delay then starts.
      if (nextSpawnTime < 0)
      {
        SpawnEnemy();
        ResetSpawnTime();
      }
      // The else-if chain plays at most one countdown cue per frame.
      if (totalSeconds == 5 && !playedFive)
      {
        playedFive = true;
        ((Game1)Game).PlayCue("wam-five");
      }
      else if (totalSeconds == 4 && !playedFour)
      {
        playedFour = true;
        ((Game1)Game).PlayCue("wam-four");
      }
      else if (totalSeconds == 3 && !playedThree)
      {
        playedThree = true;
        ((Game1)Game).PlayCue("wam-three");
      }
      else if (totalSeconds == 2 && !playedTwo)
      {
        playedTwo = true;
        ((Game1)Game).PlayCue("wam-two");
      }
      else if (totalSeconds == 1 && !playedOne)
      {
        playedOne = true;
        ((Game1)Game).PlayCue("wam-one");
      }
      // Runs after spawning, so a new mole also moves in the frame it appears.
      UpdateSprites(gameTime);
      base.Update(gameTime);
    }

    // lower an enemy when the user bangs it down or the mole stays out too long...
    protected void UpdateSprites(GameTime gameTime)
    {
      // One timestamp for the whole pass, used for the key lockout, hit-picture lifetime and
      // expiry checks.
      currentMilliseconds = gameTime.TotalGameTime.TotalMilliseconds;

      for (int i = 0; i < spriteList.Count; i++)
      {
        Sprite mole = spriteList[i];

        // Taken before moving, so a hit picture appears where the mole was last drawn.
        Vector2 origPos = mole.GetPosition;

        mole.Update(gameTime, Game.Window.ClientBounds);

        // Trace for the top mole: its spawn Y is 190 and it starts at 210 moving -0.3. Once Y
        // drops below 170 its speed flips to +0.3 and it sinks.
        if (mole.GetPosition.Y < mole.getOriginalSpawnPoint.Y - 20)
        {
          mole.ModifySpeed(-1.0f);
        }
        else if (mole.GetPosition.Y > mole.getOriginalSpawnPoint.Y + 80)
        {
          // The top mole is removed once Y passes 270. Its hole is freed for SpawnEnemy, and a
          // laugh cue may play.
          spriteList.RemoveAt(i);
          spriteLocation[mole.GetLocation] = false;
          if (((Game1)Game).rnd.Next(100) <= 25) ((Game1)Game).PlayCue("wam-haha");
          continue;
        }

        // Handle the directional key
        string hitLocation = mole.GetLocation;
        // Each hit picture lasts 325 milliseconds.
        double animateMillis = currentMilliseconds + 325;
        // Picked on every pass for every mole, whether or not a hit follows.
        int hitSound = ((Game1)Game).rnd.Next(deathSounds.Count);
        // A hit needs the arrow key for this mole's hole to be down right now (a held key counts,
        // not only a new press) and the shared lockout to have passed.
        if (hitLocation == "left" &&
          Keyboard.GetState().IsKeyDown(Keys.Left) &&
          currentMilliseconds > nextAllowedKey)
        {
          // Sets the lockout at once so no other mole in this pass can be hit.
          nextAllowedKey = currentMilliseconds + keyRepeatOffset;
          animateCrashBox(origPos, animateMillis);
          // continue skips the remaining key checks for this mole.
          spriteList.RemoveAt(i);
          ((Game1)Game).PlayCue(deathSounds[hitSound]);
          spriteLocation["left"] = false;
          ((Game1)Game).AddScore(1);
          continue;
        }

        if (hitLocation == "right" &&
          Keyboard.GetState().IsKeyDown(Keys.Right) &&
          currentMilliseconds > nextAllowedKey)
        {
          nextAllowedKey = currentMilliseconds + keyRepeatOffset;
          animateCrashBox(origPos, animateMillis);
          spriteList.RemoveAt(i);
          ((Game1)Game).PlayCue(deathSounds[hitSound]);
          spriteLocation["right"] = false;
          ((Game1)Game).AddScore(1);
          continue;
        }

        if (hitLocation == "top" &&
          Keyboard.GetState().IsKeyDown(Keys.Up) &&
          currentMilliseconds > nextAllowedKey)
        {
          nextAllowedKey = currentMilliseconds + keyRepeatOffset;
          animateCrashBox(origPos, animateMillis);
          spriteList.RemoveAt(i);
          ((Game1)Game).PlayCue(deathSounds[hitSound]);
          spriteLocation["top"] = false;
          ((Game1)Game).AddScore(1);
          continue;
        }

        if (hitLocation == "bottom" &&
          Keyboard.GetState().IsKeyDown(Keys.Down) &&
          currentMilliseconds > nextAllowedKey)
        {
          nextAllowedKey = currentMilliseconds + keyRepeatOffset;
          animateCrashBox(origPos, animateMillis);
          spriteList.RemoveAt(i);
          ((Game1)Game).PlayCue(deathSounds[hitSound]);
          spriteLocation["bottom"] = false;
          ((Game1)Game).AddScore(1);
          continue;
        }
      }
      for (int j = 0; j < crashBoxList.Count; j++)
      {

        // Hit pictures live until the pass timestamp passes their expiry.
        if (currentMilliseconds > crashBoxList[j].GetExpiryTime)
          crashBoxList.RemoveAt(j);
      }
    }
    #region SpriteDrawing
    public override void Draw(GameTime gameTime)
    {
      // FrontToBack draws smaller layer depths first. The holes (0.7, top hole 0.55) draw over the
      // moles beneath them (0.69 or 0.5), and the text and hit pictures at 1.0 draw over
      // everything.
      spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);


      // Hole positions are fixed screen coordinates, at the textures' own size.
      spriteBatch.Draw(leftHole,
                   new Rectangle(16, 416,
                                leftHole.Width,
                                leftHole.Height),
                   null,
                   Color.White,
                   0.0f,
                   Vector2.Zero,
                   SpriteEffects.None,
                   .7f);

      spriteBatch.Draw(rightHole,
                   new Rectangle(688, 416,
                                rightHole.Width,
                                rightHole.Height),
                   null,
                   Color.White,
                   0.0f,
                   Vector2.Zero,
                   SpriteEffects.None,
                   .7f);

      spriteBatch.Draw(topHole,
                   new Rectangle(338, 273,
                                topHole.Width,
                                topHole.Height),
                   null,
                   Color.White,
                   0.0f,
                   Vector2.Zero,
                   SpriteEffects.None,
                   .55f);

      spriteBatch.Draw(bottomHole,
                   new Rectangle(338, 579,
                                bottomHole.Width,
                                bottomHole.Height),
                   null,
                   Color.White,
                   0.0f,
                   Vector2.Zero,
                   SpriteEffects.None,
                   .7f);


      // ContentManager caches loaded assets, so this call returns the same font after the first
      // load.
      SpriteFont font = Game.Content.Load<SpriteFont>(@"fonts\arial");
      spriteBatch.DrawString(font, "Time: " + totalSeconds, new Vector2(10,30),
        Color.DarkBlue, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
      if (debug)
      {
        spriteBatch.DrawString(font, "Speed: " + movingSpeed, new Vector2(10, 60),
      Color.DarkBlue, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
        spriteBatch.DrawString(font, "Percent: " + percent.ToString("P"), new Vector2(10, 90),
      Color.DarkBlue, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
      }
      foreach (Sprite sprite in spriteList)
        sprite.Draw(gameTime, spriteBatch);
      foreach (Sprite expAnim in crashBoxList)
        expAnim.Draw(gameTime, spriteBatch);
      spriteBatch.End();
      base.Draw(gameTime);
    }
    #endregion

    private void ResetSpawnTime()
    {
      // Picks the next delay from the current spawn window.
      nextSpawnTime = ((Game1)Game).rnd.Next(enemySpawnMinMilliseconds,
          enemySpawnMaxMilliseconds);
    }

    // generates the sprites
    private void SpawnEnemy()
    {
      // X stays zero, so moles move straight up and down at the current movingSpeed.
      Vector2 speed = Vector2.Zero;
      speed.Y = movingSpeed;

      // Gathers the free holes; the Hashtable order does not matter because the pick is random.
      ArrayList availableLocations = new ArrayList();
      foreach (System.Collections.DictionaryEntry de in spriteLocation)
      {
        if (!(bool)de.Value)
          availableLocations.Add(de.Key);
      }

      // Stays empty when all four holes are taken; then no branch below matches, no mole appears,
      // and the spawn timer still resets.
      string whichLocation = "";

      if (availableLocations.Count > 0)
      {
        int randomIndex =
            ((Game1)Game).rnd.Next(availableLocations.Count);
        whichLocation = (string)availableLocations[randomIndex];
      }

      // enemy spawns
      if (whichLocation == "bottom" &&
          spriteLocation["bottom"].Equals(false))
      {
        // The bottom mole starts 20 pixels below its spawn point, so it rises to Y 430 before
        // turning and is removed past 530.
        spriteList.Add(
            new AutomatedSprite(
                Game.Content.Load<Texture2D>(@"Images\mole-party-mole"),
                new Vector2(350, 470),
                speed,
                1.0f,
                .69f,
                new Vector2(350, 450),
                "bottom")
                );
        spriteLocation["bottom"] = true;
      }

      if (whichLocation == "top" &&
          spriteLocation["top"].Equals(false))
      {
        
        // The top mole uses a smaller scale and depth 0.5, which puts it under the top hole's
        // 0.55.
        spriteList.Add(
            new AutomatedSprite(
                Game.Content.Load<Texture2D>(@"Images\mole-close"),
                new Vector2(410, 210),
                speed,
                0.48f,
                .50f,
                new Vector2(410, 190),
                "top")
                );
        spriteLocation["top"] = true;
      }

      if (whichLocation == "left" &&
          spriteLocation["left"].Equals(false))
      {
        // The left and right moles start 60 pixels below their spawn point: from Y 380 they rise
        // below 300, then sink past 400.
        spriteList.Add(
            new AutomatedSprite(
                Game.Content.Load<Texture2D>(@"Images\mole-arms-out"),
                new Vector2(45, 380),
                speed,
                0.65f,
                .50f,
                new Vector2(45, 320),
                "left")
                );
        spriteLocation["left"] = true;
      }

      if (whichLocation == "right" &&
          spriteLocation["right"].Equals(false))
      {
        spriteList.Add(
            new AutomatedSprite(
                Game.Content.Load<Texture2D>(@"Images\mole-party-mole"),
                new Vector2(745, 380),
                speed,
                0.80f,
                .50f,
                new Vector2(745, 320),
                "right")
                );
        spriteLocation["right"] = true;
      }

    }
    /// <summary>
    /// The position is where the mole stood when hit; expiryTime is the moment the picture goes.
    /// </summary>
    public void animateCrashBox(Vector2 position, double expiryTime)
    {
      // Picks one of the four hit textures at random; depth 1.0 puts it above the holes and moles.
      int whichCrash = ((Game1)Game).rnd.Next(crashBoxes.Count);
      Texture2D theCrashBox = (Texture2D)crashBoxes[whichCrash];
      crashBoxList.Add(new CrashBox(theCrashBox, position, 1.0f, 1.0f, expiryTime));
    }


  }
}
