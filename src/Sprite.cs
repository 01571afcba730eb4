/*
 * Shared base for the game's on-screen pictures: it keeps a texture, position, scale and layer
 * depth, and draws them through the caller's SpriteBatch with no rotation and a top-left origin.
 * Moving sprites use the first constructor, which also records a speed, a spawn reference point
 * and a location tag. Timed pictures use the second, which records an expiry time instead and
 * leaves speed, spawn point and location at their defaults. Speed and scale can be multiplied and
 * later restored from the values captured at construction. Subclasses supply direction and
 * movement, because the base Update does nothing.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace WhackAMole
{
  abstract class Sprite
  {
    private const int defaultMillisecondsPerFrame = 16;

    private Texture2D textureImage;
    /// <summary>
    /// Protected so subclasses can move the sprite in their own Update.
    /// </summary>
    protected Vector2 position;
    private float layerDepth;
    private Vector2 originalSpawnPoint;
    private string location;
    /// <summary>
    /// Set only by the second constructor and stays zero for sprites built with the first.
    /// </summary>
    private double expiryTime;
    /// <summary>
    /// Copy of the starting position, kept apart from originalSpawnPoint, which the caller passes
    /// separately.
    /// </summary>
    private Vector2 unchangedSpawn;

    #region Sprite speed and scale properties
    protected Vector2 speed;
    /// <summary>
    /// Snapshot taken at construction so ResetSpeed can undo any number of ModifySpeed calls.
    /// </summary>
    private Vector2 originalSpeed;

    abstract public Vector2 direction { get; }

    protected float scale = 1.0f;
    protected float originalScale = 1.0f;
    #endregion

    #region Sprite sound variables and properties
    private string collisionCue;
    public string collisionCueName
    {
      get { return collisionCue; }
      private set { collisionCue = value; }
    }
    private int scoreAmount;
    public int scoreValue
    {
      get { return scoreAmount; }
      protected set { scoreAmount = value; }
    }
    #endregion

    #region Sprite class constructor

    /// <summary>
    /// The starting position and the spawn point differ: the manager starts a mole below its spawn
    /// point and uses the spawn point as the reference for turning and removal.
    /// </summary>
    public Sprite(Texture2D textureImage, Vector2 position,Vector2 speed, float scale, float layerDepth, Vector2 originalSpawnPoint, string location)
    {
      this.textureImage = textureImage;
      this.position = position;
      this.speed = speed;
      this.originalSpeed = speed;
      this.collisionCueName = collisionCueName;
      this.scoreValue = scoreValue;
      this.originalSpawnPoint = originalSpawnPoint;
      this.scale = scale;
      this.originalScale = scale;
      this.layerDepth = layerDepth;
      this.location = location;
      this.unchangedSpawn = position;
    }

    public Sprite(Texture2D textureImage, Vector2 position, float scale, float layerDepth, double expiryTime)
    {
      this.textureImage = textureImage;
      this.position = position;
      this.scale = scale;
      this.originalScale = scale;
      this.layerDepth = layerDepth;
      // In total milliseconds; SpriteManager removes the sprite once game time passes it.
      this.expiryTime = expiryTime;
    }

    #endregion

    #region Sprite Update and Draw methods
    // Update the next sprite frame
    public virtual void Update(GameTime gameTime, Rectangle clientBounds)
    {
    }

    // Draw the sprite on the game area
    public virtual void Draw(GameTime gameTime, 
        SpriteBatch spriteBatch)
    {
      // Draw the sprite onto the screen
      spriteBatch.Draw(textureImage,                 
                        position,                  
                        null,                  
                        Color.White,                  
                        0.0f,                  
                        Vector2.Zero,                  
                        scale,                 
                        SpriteEffects.None,                  
                        layerDepth);
    }
    #endregion


    public Vector2 GetPosition
    {
    get { return position; }
    }
    public string GetLocation
    { 
      get { return location; }
    }
    public Vector2 getOriginalSpawnPoint 
    {
      // The manager turns a mole 20 pixels above this Y and removes it 80 pixels below it.
      get { return originalSpawnPoint; }
    }
    public Vector2 getUnchangedSpawn
    {
      get { return unchangedSpawn; }
    }
    public double GetExpiryTime
    {
      get { return expiryTime; }
    }

    /// <summary>
    /// Changes compound: two calls with 0.5 leave a quarter of the original scale until ResetScale
    /// is called.
    /// </summary>
    public void ModifyScale(float modifier)
    {
      this.scale *= modifier;
    }

    public void ResetScale()
    {
      this.scale = this.originalScale;
    }

    /// <summary>
    /// Multiplies both components, so a modifier of -1 reverses direction; the manager uses this to
    /// turn a rising mole back down. Repeated calls compound until ResetSpeed.
    /// </summary>
    public void ModifySpeed(float modifier)
    {
      this.speed *= modifier;
    }
    
    public void ResetSpeed()
    {
      this.speed = this.originalSpeed;
    }
  }
}
