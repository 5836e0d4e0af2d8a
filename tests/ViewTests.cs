/*
 * ScoreProbe records the value a score object receives through SetScore. DrawProbe records the
 * position at render time. These probes let the tests check Legacy drops and scoring, PixelSnap's
 * draw-time snapping, and Scroller's wrapped motion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreProbe : MonoBehaviour
{
    public int score;

    void SetScore(int value)
    {
        score = value;
    }
}

public class DrawProbe : MonoBehaviour
{
    public Vector3 drawn;

    /// <summary>
    /// This runs just before the object is drawn, so it sees whatever position PixelSnap applies
    /// for the draw.
    /// </summary>
    void OnWillRenderObject()
    {
        drawn = transform.position;
    }
}

public class ViewTests
{
    [Fact]
    public void LegacyPushesGoldOutwardAndScores()
    {
        Scene.Build();
        var legacy = new GameObject("Walker").AddComponent<Legacy>();
        legacy.goldPrefab = Scene.Body("Gold");
        legacy.scorePrefab = Scene.Body("Score");
        legacy.scorePrefab.AddComponent<ScoreProbe>();
        legacy.minGoldNum = 1;
        legacy.maxGoldNum = 2;
        legacy.score = 10;
        for (int i = 0; i < 20; i++)
        {
            // Twenty drops of 1 to 2 gold give 20 to 40 pieces. The lower bound of 21 means at
            // least one drop must yield two.
            legacy.gameObject.SendMessage("SpawnLegacy", SendMessageOptions.RequireReceiver);
        }
        Scene.Run(0.5f);

        var gold = Object.FindObjectsOfType<GameObject>().Where(obj => obj.name == "Gold(Clone)").ToArray();
        Assert.InRange(gold.Length, 21, 40);
        // After 0.5 s every piece must have been pushed more than 0.4 from the origin.
        Assert.All(gold, piece => Assert.True(piece.transform.position.magnitude > 0.4f));
        Assert.Equal(Enumerable.Repeat(10, 20), Object.FindObjectsOfType<ScoreProbe>().Select(probe => probe.score));
        Assert.Equal(200, GamingUI.Instance.score);
    }

    [Fact]
    public void LegacyWithNoPrefabStillScores()
    {
        Scene.Build();
        var legacy = new GameObject("Walker").AddComponent<Legacy>();
        legacy.score = 7;
        // With no gold or score prefab set, the score must still be added.
        legacy.SpawnLegacy();
        Assert.Equal(7, GamingUI.Instance.score);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PixelSnapDrawsOnTheAssetTexelGridFromTheCameraAndRestores(bool retroSnap)
    {
        Scene.Build();
        Camera.main.transform.position = new Vector3(0.3f, 0f, -10f);
        Camera.main.GetComponent<PixelPerfectCamera>().retroSnap = retroSnap;
        var background = new GameObject("Background");
        background.transform.position = new Vector3(1.234f, 0.5f, 0f);
        background.AddComponent<PixelSnap>();
        var probe = background.AddComponent<DrawProbe>();
        Engine.Step(1f / 60f);
        // With retroSnap on, the offset from the camera is 0.934, or 11.208 texels, which rounds
        // to 11. The draw lands at 0.3 + 11/12 ≈ 1.2167. Without retroSnap the position is drawn
        // unchanged.
        Assert.Equal(retroSnap ? 0.3f + 11f / 12f : 1.234f, probe.drawn.x, 4);
        Assert.Equal(0.5f, probe.drawn.y, 4);
        // The transform must go back to its real position after drawing.
        Assert.Equal(new Vector3(1.234f, 0.5f, 0f), background.transform.position);
    }

    [Fact]
    public void ScrollerMovesUpWithTimeWrappedToTheTile()
    {
        Scene.Build();
        var background = new GameObject("Background");
        background.transform.position = new Vector3(0f, 1f, 0f);
        var scroller = background.AddComponent<Scroller>();
        scroller.scrollSpeed = 0.5f;
        scroller.tileSizeZ = 2f;
        Scene.Run(3f);
        // After 3 s the scroll is 1.5, which wraps within the 2-unit tile to 1.5, so y is 2.5.
        // After 5 s the scroll is 2.5, which wraps to 0.5, so y is 1.5.
        Assert.Equal(2.5f, background.transform.position.y, 3);
        Scene.Run(2f);
        Assert.Equal(1.5f, background.transform.position.y, 3);
    }
}
