using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WhackAMole
{
  /// <summary>
  /// The impact picture left where a mole was hit. It does not move; timeGend is the moment
  /// SpriteManager removes it.
  /// </summary>
  class CrashBox : Sprite
  {
    public CrashBox(Texture2D textureImage, Vector2 position,
    float scale, float layerDepth, double timeGenerated)
    : base(textureImage, position, scale, layerDepth, timeGenerated)
    {
    }

    public override Vector2 direction
    {
      get { return speed; }
    }
  }
}
