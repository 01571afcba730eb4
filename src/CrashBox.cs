using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WhackAMole
{
  /// <summary>
  /// The impact picture left where a mole was hit. It does not move; GetExpiryTime is the moment
  /// SpriteManager removes it.
  /// </summary>
  class CrashBox : Sprite
  {
    public CrashBox(Texture2D textureImage, Vector2 position,
    float scale, float layerDepth, double expiryTime)
    : base(textureImage, position, scale, layerDepth, expiryTime)
    {
    }

    public override Vector2 direction
    {
      get { return speed; }
    }
  }
}
