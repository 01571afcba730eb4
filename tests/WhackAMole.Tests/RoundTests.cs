using System.Linq;

using Xunit;

namespace WhackAMole.Tests
{
  /// <summary>
  /// Every game test stays in this class, so xunit never runs two games at once. No game is
  /// disposed: once one is, OpenAL stays down for the process.
  /// </summary>
  public class RoundTests
  {
    private Game1 game;
    private SpriteManager round;

    /// <summary>
    /// Starts the game as Program does, without the loop: Initialize, LoadContent and one frame.
    /// </summary>
    private void Start()
    {
      game = new Game1();
      game.RunOneFrame();
      round = Assert.Single(game.Components.OfType<SpriteManager>());
    }

    [Fact]
    public void GameStartsWithItsRound()
    {
      Start();
      Assert.True(round.Enabled);
    }
  }
}
