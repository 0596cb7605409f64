/*
 * Plays Play.Scene through PlayerLoop frames and checks what the game leaves behind: the active
 * field cells and their colours, the piece's offset and slots, the score and bomb texts, and the
 * "sound:" lines caught from the console. xUnit makes a new instance for each test. PlayerLoop's
 * state is static, which is why parallel tests are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the start's scene through the player loop, one frame at t = 0 before it begins.
public class FieldTests
{
    /// <summary>
    /// This runs before the constructor body, so EnterPlayMode clears the previous test's static
    /// scene and clock first.
    /// </summary>
    private readonly Field field = Play.Scene();
    private readonly StringWriter output = new StringWriter();
    private readonly BlockSet bs;

    public FieldTests()
    {
        Console.SetOut(output);
        PlayerLoop.Frame();
        // The prefab left the scene list, so Find can reach only the clone made during the first
        // frame.
        bs = GameObject.Find("BlockSet(Clone)").GetComponent<BlockSet>();
    }

    private void Press(KeyCode key)
    {
        // The empty frame releases the key, so a later Press of it counts again. A key held across
        // frames acts once.
        PlayerLoop.Frame(key);
        PlayerLoop.Frame();
    }

    private void Wait(float seconds)
    {
        // Runs ceil(seconds / 0.25) frames: Wait(0.75f) runs three and Wait(1.75f) runs seven. The
        // sums are exact because 0.25 is a power of two.
        for (float t = 0; t < seconds; t += PlayerLoop.step)
        {
            PlayerLoop.Frame();
        }
    }

    // Space on every other frame until the piece is put.
    private void Land()
    {
        // Output is cleared so that an earlier put can't end the loop at once. Space alternates
        // with empty frames because a held Space acts once.
        output.GetStringBuilder().Clear();
        for (int i = 0; i < 60 && !output.ToString().Contains("sound: put"); i++)
        {
            PlayerLoop.Frame(i % 2 == 0 ? new[] { KeyCode.Space } : new KeyCode[0]);
        }
    }

    private void Shape(Color color)
    {
        for (int i = 0; i < 1000 && !bs.cr.Equals(color); i++)
        {
            bs.Block_New();
        }
    }

    private Vector3 Offset()
    {
        int i = bs.list_block.FindIndex(b => b.activeSelf);
        return bs.list_block[i].transform.position - bs.list_basePos[i];
    }

    private int[] Piece()
    {
        return Enumerable.Range(0, 27).Where(i => bs.list_block[i].activeSelf).ToArray();
    }

    private GameObject Cell(int x, int y, int z)
    {
        // The index is x + 5z + 25y, over five-by-five layers stacked ten high: Cell(1, 0, 2) is
        // 11 and Cell(4, 9, 4) is 249.
        return field.list_block[x + z * 5 + y * 25];
    }

    private void Lay(int x, int y, int z, Color color)
    {
        Cell(x, y, z).SetActive(true);
        Cell(x, y, z).GetComponent<Renderer>().material.color = color;
    }

    // Lays red blocks in the layers below top, but for the gaps.
    private void Fill(int top, Func<int, int, bool> gap)
    {
        for (int y = 0; y < top; y++)
        {
            for (int x = 0; x < 5; x++)
            {
                for (int z = 0; z < 5; z++)
                {
                    // Fill(1, (x, z) => z == 2 && x > 0 && x < 4) lays 22 blocks and leaves (1..3,
                    // 0, 2) open for a cyan piece.
                    if (!gap(x, z))
                    {
                        Lay(x, y, z, Color.red);
                    }
                }
            }
        }
    }

    private int Laid()
    {
        return field.list_block.Count(b => b.activeSelf);
    }

    private string Score()
    {
        return field.scoreObject.GetComponent<Text>().text;
    }

    private string Bombs()
    {
        return field.bombObject.GetComponent<Text>().text;
    }

    [Fact]
    public void StartHidesTheWellAndShowsOnePiece()
    {
        Assert.Equal(250, field.list_block.Count);
        Assert.Equal(0, Laid());
        Assert.InRange(Piece().Length, 3, 4);
        Assert.Contains(bs.cr, new[] { Color.red, Color.yellow, Color.blue, Color.cyan, Color.magenta });
        Assert.All(Piece(), i => Assert.Equal(bs.cr, bs.list_block[i].GetComponent<Renderer>().material.color));
    }

    [Fact]
    public void PieceFallsOneSecondAfterStartThenEveryTwoSeconds()
    {
        // These three frames run at 0.25 to 0.75, before the step due at 1 s. The frame at 1.0
        // moves the piece, and the next fall comes at 3.0.
        Wait(0.75f);
        Assert.Equal(0, Offset().y);
        Wait(0.25f);
        Assert.Equal(new Vector3(1, 9, 1), Offset());
        Wait(1.75f);
        Assert.Equal(9, Offset().y);
        Wait(0.25f);
        Assert.Equal(8, Offset().y);
    }

    [Fact]
    public void SpaceHeldDropsThePieceOnce()
    {
        PlayerLoop.Frame(KeyCode.Space);
        Assert.Equal(9, Offset().y);
        PlayerLoop.Frame(KeyCode.Space);
        PlayerLoop.Frame(KeyCode.Space);
        Assert.Equal(9, Offset().y);
    }

    [Fact]
    public void LandedPieceTurnsIntoFieldBlocksAndANewPieceStarts()
    {
        // Three cyan blocks settle at x 1 to 3 in row z 2 of layer 0. The next piece starts at
        // offset (1, 10, 2).
        Shape(Color.cyan);
        Land();
        Assert.Equal(3, Laid());
        Assert.All(new[] { 1, 2, 3 }, x => Assert.Equal(Color.cyan, Cell(x, 0, 2).GetComponent<Renderer>().material.color));
        Assert.True(Cell(1, 0, 2).activeSelf && Cell(2, 0, 2).activeSelf && Cell(3, 0, 2).activeSelf);
        Assert.Contains("sound: put", output.ToString());
        Assert.Equal(new Vector3(1, 10, 2), Offset());
    }

    [Fact]
    public void FullLayersAreRemovedAndScored()
    {
        // Landing completes layer 0, which is removed for 1000 points, and the magenta block drops
        // to (0, 0, 0). The blue piece then closes layers 0 and 1 at once, adding 4000 points and
        // a bomb.
        Shape(Color.cyan);
        Fill(1, (x, z) => z == 2 && x > 0 && x < 4);
        Lay(0, 1, 0, Color.magenta);
        Land();
        Assert.Equal(1, Laid());
        Assert.True(Cell(0, 0, 0).activeSelf);
        Assert.Equal(Color.magenta, Cell(0, 0, 0).GetComponent<Renderer>().material.color);
        Assert.Contains("sound: erase", output.ToString());
        Assert.Equal("score:1000", Score());
        Assert.Equal("bomb:3", Bombs());

        Shape(Color.blue);
        Fill(2, (x, z) => z == 3 && (x == 2 || x == 3));
        Land();
        Assert.Equal(0, Laid());
        Assert.Equal("score:5000", Score());
        Assert.Equal("bomb:4", Bombs());
    }

    [Fact]
    public void PieceThatLandsAboveTheWellEndsTheGame()
    {
        // With every layer filled except column (0, 0), two drops leave an empty field, a score of
        // 0 and three bombs.
        Press(KeyCode.B);
        Assert.Equal("bomb:2", Bombs());
        Fill(10, (x, z) => x + z == 0);
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        Assert.Equal(0, Laid());
        Assert.Equal("score:0", Score());
        Assert.Equal("bomb:3", Bombs());
    }

    [Fact]
    public void KeysMoveThePieceWhereItFits()
    {
        Shape(Color.cyan);
        // The table's z moves cancel out, and the last A is blocked at the edge. The red column at
        // x 1, z 3 then blocks W, so z stays 1.
        Press(KeyCode.Space);
        (KeyCode key, int x, int z)[] moves =
        {
            (KeyCode.W, 0, 1), (KeyCode.S, 0, -1), (KeyCode.D, 1, 0), (KeyCode.A, -1, 0),
            (KeyCode.UpArrow, 0, 1), (KeyCode.DownArrow, 0, -1), (KeyCode.RightArrow, 1, 0), (KeyCode.LeftArrow, -1, 0),
            (KeyCode.A, -1, 0), (KeyCode.A, 0, 0),
        };
        foreach ((KeyCode key, int x, int z) in moves)
        {
            Vector3 before = Offset();
            Press(key);
            Assert.Equal((before.x + x, before.z + z), (Offset().x, Offset().z));
        }

        for (int y = 0; y < 10; y++)
        {
            Lay(1, y, 3, Color.red);
        }
        Press(KeyCode.W);
        Assert.Equal(1, Offset().z);
    }

    [Fact]
    public void RotationTurnsThePieceOnlyWhereItFits()
    {
        Shape(Color.cyan);
        Press(KeyCode.W);
        Press(KeyCode.W);
        output.GetStringBuilder().Clear();
        // After two W presses, E finds no room, so the slots stay 12, 13, 14 with no sound. After
        // S, E gives 10, 13, 16 and Q gives 4, 13, 22.
        Press(KeyCode.E);
        Assert.Equal(new[] { 12, 13, 14 }, Piece());
        Assert.DoesNotContain("sound: rotate", output.ToString());

        Press(KeyCode.S);
        Press(KeyCode.E);
        Assert.Equal(new[] { 10, 13, 16 }, Piece());
        Assert.Contains("sound: rotate", output.ToString());
        Press(KeyCode.Q);
        Assert.Equal(new[] { 4, 13, 22 }, Piece());
    }

    [Fact]
    public void BombRemovesTheBottomFourLayersWhileBombsLast()
    {
        for (int y = 0; y < 5; y++)
        {
            // The bomb clears the bottom four layers, and the top block falls to (0, 0, 0). Once
            // the bombs are spent, the fourth B leaves the new block alone.
            Lay(0, y, 0, Color.red);
        }
        Press(KeyCode.B);
        Assert.Equal(1, Laid());
        Assert.True(Cell(0, 0, 0).activeSelf);
        Assert.Equal("bomb:2", Bombs());
        Assert.Contains("sound: bomb", output.ToString());

        Press(KeyCode.B);
        Press(KeyCode.B);
        Lay(0, 0, 0, Color.red);
        Press(KeyCode.B);
        Assert.True(Cell(0, 0, 0).activeSelf);
        Assert.Equal("bomb:0", Bombs());
    }

    [Fact]
    public void ShiftTurnsTheCameraAndTheKeysWithIt()
    {
        Transform cam = GameObject.Find("Main Camera").transform;
        for (int i = 0; i < 90; i++)
        {
            PlayerLoop.Frame(KeyCode.LeftShift);
        }
        Assert.Equal(90, cam.localRotation.eulerAngles.y, 2);
        Vector3 before = Offset();
        PlayerLoop.Frame(KeyCode.W);
        Assert.Equal((before.x + 1, before.z), (Offset().x, Offset().z));
        PlayerLoop.Frame(KeyCode.RightShift);
        Assert.Equal(89, cam.localRotation.eulerAngles.y, 2);
    }

    [Fact]
    public void EscapeStopsPlayAndAMisspeltKeyIsReported()
    {
        // isPlaying is checked before each read, so once Escape stops play, the third line stays
        // unread. Main builds its own new scene.
        Console.SetIn(new StringReader("Escpe\nEscape\nSpace\n"));
        Play.Main();
        Assert.Contains("unknown key: Escpe", output.ToString());
        Assert.False(EditorApplication.isPlaying);
        Assert.Equal("Space", Console.In.ReadLine());
    }

    [Fact]
    public void BlockSetIsMoveKeepsVisibleBlocksInItsBounds()
    {
        Shape(Color.cyan);
        // For a fresh cyan piece, these values pass: 0 to 1 for the first argument, -1 to 14 for
        // the second and -1 to 2 for the third. One step past any of them fails.
        Assert.True(bs.IsMove(0, -1, -1));
        Assert.True(bs.IsMove(1, 14, 2));
        Assert.False(bs.IsMove(-1, 0, 0));
        Assert.False(bs.IsMove(2, 0, 0));
        Assert.False(bs.IsMove(0, -2, 0));
        Assert.False(bs.IsMove(0, 15, 0));
        Assert.False(bs.IsMove(0, 0, -2));
        Assert.False(bs.IsMove(0, 0, 3));
    }
}
