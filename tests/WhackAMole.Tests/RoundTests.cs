using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace WhackAMole.Tests
{
  /// <summary>
  /// Every game test stays in this class, so xunit never runs two games at once. No game is
  /// disposed: once one is, OpenAL stays down for the process.
  /// </summary>
  public class RoundTests
  {
    private const BindingFlags anyInstance =
      BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    private Game1 game;
    private SpriteManager round;
    private TimeSpan total = TimeSpan.Zero;

    #region Helpers
    /// <summary>
    /// Starts the game as Program does, without the loop: Initialize, LoadContent and one frame.
    /// From then on the tests call the round's Update with a clock of their own.
    /// </summary>
    private void Start()
    {
      game = new Game1();
      game.RunOneFrame();
      round = Assert.Single(game.Components.OfType<SpriteManager>());
      Press();
    }

    /// <summary>
    /// Reads a field, or else a property, by name: the round keeps its state private.
    /// </summary>
    private static T Read<T>(object target, string name)
    {
      FieldInfo field = target.GetType().GetField(name, anyInstance);
      if (field != null)
        return (T)field.GetValue(target);
      return (T)target.GetType().GetProperty(name, anyInstance).GetValue(target);
    }

    private static void Write(object target, string name, object value)
    {
      target.GetType().GetField(name, anyInstance).SetValue(target, value);
    }

    /// <summary>
    /// DesktopGL has no public way to press a key; its internal Keyboard.SetKeys sets what
    /// Keyboard.GetState returns.
    /// </summary>
    private static void Press(params Keys[] keys)
    {
      typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
        .Invoke(null, new object[] { new List<Keys>(keys) });
    }

    private void Step(int milliseconds)
    {
      total += TimeSpan.FromMilliseconds(milliseconds);
      round.Update(new GameTime(total, TimeSpan.FromMilliseconds(milliseconds)));
    }

    private void Run(int milliseconds)
    {
      for (int elapsed = 0; elapsed < milliseconds; elapsed += 16)
        Step(16);
    }

    private List<object> Moles
    {
      get { return Read<IList>(round, "spriteList").Cast<object>().ToList(); }
    }

    private object MoleIn(string hole)
    {
      return Moles.Single(mole => Read<string>(mole, "GetLocation") == hole);
    }

    private bool HoleTaken(string hole)
    {
      return (bool)Read<Hashtable>(round, "spriteLocation")[hole];
    }
    #endregion

    [Fact]
    public void GameStartsWithItsRound()
    {
      Start();
      Assert.True(round.Enabled);
    }

    [Fact]
    public void MolesFillEachHoleOnceRiseTurnBackAndSinkAway()
    {
      Start();
      object first = null;
      float highest = float.MaxValue;
      bool allFull = false;
      for (int frame = 0; frame < 2000 && (first == null || Moles.Contains(first)); frame++)
      {
        Step(16);
        List<object> moles = Moles;
        Assert.Equal(moles.Count,
          moles.Select(mole => Read<string>(mole, "GetLocation")).Distinct().Count());
        allFull |= moles.Count == 4;
        if (first == null && moles.Count > 0)
          first = moles[0];
        if (first != null && moles.Contains(first))
          highest = Math.Min(highest, Read<Vector2>(first, "GetPosition").Y);
      }
      Assert.True(allFull);

      float reference = Read<Vector2>(first, "getOriginalSpawnPoint").Y;
      float last = Read<Vector2>(first, "GetPosition").Y;
      Assert.DoesNotContain(first, Moles);
      Assert.InRange(highest, reference - 21, reference - 20.001f);
      Assert.InRange(last, reference + 80.001f, reference + 81);
      Assert.False(HoleTaken(Read<string>(first, "GetLocation")));

      // ResetScale returns a mole to the scale it was made with: 0.48 in the top hole.
      while (!HoleTaken("top"))
        Step(16);
      object top = MoleIn("top");
      top.GetType().GetMethod("ModifyScale").Invoke(top, new object[] { 0.5f });
      top.GetType().GetMethod("ResetScale").Invoke(top, null);
      Assert.Equal(0.48f, Read<float>(top, "scale"));
    }

    [Fact]
    public void EachArrowKeyWhacksTheMoleInItsOwnHole()
    {
      Start();
      while (Moles.Count < 4)
        Step(16);
      object left = MoleIn("left");
      Vector2 stood = Read<Vector2>(left, "GetPosition");
      Press(Keys.Left);
      Step(16);
      Assert.Equal(1, game.GetScore);
      Assert.DoesNotContain(left, Moles);
      Assert.False(HoleTaken("left"));
      IList pictures = Read<IList>(round, "crashBoxList");
      Assert.Equal(stood, Read<Vector2>(Assert.Single(pictures.Cast<object>()), "GetPosition"));

      // The 150 ms cooldown is shared by all four keys.
      object right = MoleIn("right");
      Press(Keys.Right);
      Step(16);
      Assert.Equal(1, game.GetScore);
      Assert.Contains(right, Moles);

      Press();
      Run(304);
      Assert.Single(pictures);
      Run(16);
      Assert.Empty(pictures);

      foreach (var (key, hole) in new[] { (Keys.Right, "right"), (Keys.Up, "top"), (Keys.Down, "bottom") })
      {
        object mole = MoleIn(hole);
        List<object> others = Moles.Where(other => other != mole).ToList();
        int score = game.GetScore;
        Press(key);
        Step(16);
        Press();
        Assert.Equal(score + 1, game.GetScore);
        Assert.DoesNotContain(mole, Moles);
        Assert.All(others, other => Assert.Contains(other, Moles));
        Run(160);
      }
    }

    [Fact]
    public void ClockCountsDownAndEachNumberCuePlaysOnceInTheLastFiveSeconds()
    {
      Start();
      string[] played = { "playedOne", "playedTwo", "playedThree", "playedFour", "playedFive" };
      for (int second = 1; second <= 30; second++)
      {
        Step(1000);
        int shown = 31 - second;
        Assert.Equal(shown, Read<int>(round, "totalSeconds"));
        for (int number = 1; number <= 5; number++)
          Assert.Equal(shown <= number, Read<bool>(round, played[number - 1]));
      }
    }

    [Fact]
    public void DifficultyFollowsTheScorePerSecond()
    {
      Start();
      // Below 0.5 a second at the start speed: nothing eases below the start.
      AssertAfterSecond(1, -0.3, 350, 550);
      game.AddScore(4);
      AssertAfterSecond(2, -0.6, 325, 525);
      AssertAfterSecond(4, -0.8, 310, 510);
      AssertAfterSecond(6, -0.9, 300, 500);
      AssertAfterSecond(10, -0.8, 300, 550);

      // At -5 or faster nothing changes any more.
      Write(round, "movingSpeed", -5f);
      game.AddScore(40);
      AssertAfterSecond(11, -5, 300, 550);

      // At the spawn floor only the speed still rises.
      Write(round, "movingSpeed", -1f);
      Write(round, "enemySpawnMinMilliseconds", 75);
      AssertAfterSecond(12, -1.3, 75, 550);
    }

    private void AssertAfterSecond(int second, double speed, int spawnMin, int spawnMax)
    {
      Step((int)(TimeSpan.FromSeconds(second) - total).TotalMilliseconds);
      Assert.Equal(speed, Read<float>(round, "movingSpeed"), 4);
      Assert.Equal(spawnMin, Read<int>(round, "enemySpawnMinMilliseconds"));
      Assert.Equal(spawnMax, Read<int>(round, "enemySpawnMaxMilliseconds"));
    }

    [Fact]
    public void RoundStopsWhenTheClockShowsZero()
    {
      Start();
      Run(2000);
      while (total < TimeSpan.FromSeconds(30))
        Step(1000);
      Assert.True(round.Enabled);
      Step(1000);
      Assert.False(round.Enabled);
      Assert.Equal(0, Read<int>(round, "totalSeconds"));

      List<Vector2> stood = Moles.Select(mole => Read<Vector2>(mole, "GetPosition")).ToList();
      Assert.NotEmpty(stood);
      Press(Keys.Left, Keys.Right, Keys.Up, Keys.Down);
      game.RunOneFrame();
      game.RunOneFrame();
      Assert.Equal(stood, Moles.Select(mole => Read<Vector2>(mole, "GetPosition")));
      Assert.Equal(0, game.GetScore);
    }
  }
}
