/*
 * Moves itself each update with no player input: its direction is its current speed, so a speed
 * that has been reversed or scaled changes its motion at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace WhackAMole
{
  class AutomatedSprite : Sprite
  {
    public AutomatedSprite(Texture2D textureImage, 
    Vector2 position, Vector2 speed, 
    float scale, 
    float layerDepth, 
    Vector2 originalSpawnPoint, string location)
    : base(textureImage, position, speed, 
        scale, layerDepth, 
        originalSpawnPoint, location)
    {
    }

    public override Vector2 direction
    {
      get { return speed; }
    }

    public override void Update(GameTime gameTime, Rectangle clientBounds)
    {
        // Moves one speed step per call and does not scale by elapsed time, so the speed is in
        // pixels per frame.
        position += direction;
        base.Update(gameTime, clientBounds);
    }
  }
}
