/*
 * Plays the intro and menu scenes through Host. The intro spawns smiley clones on hover and click,
 * and the menu terminal splits its input on semicolons and logs each command.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class SceneTests
{
    static GameObject[] Smileys() => Engine.objects.Where(o => o.name == "smiley(Clone)").ToArray();

    [Fact]
    public void Intro_HoverSpawnsOne_PressSpawnsTenStaggered_TheyRiseFasterAndFaster()
    {
        Play.Reset();
        Host.Start("intro");

        Host.Run("hover");
        Assert.Equal(-2f, Assert.Single(Smileys()).transform.position.y);

        Host.Run("click");
        GameObject[] smileys = Smileys();
        Assert.Equal(11, smileys.Length);
        // After the click there are eleven smileys in all, each between -202 and -2. Their
        // per-frame rise grows from one frame to the next.
        Assert.All(smileys, s => Assert.InRange(s.transform.position.y, -202f, -2f));

        float start = smileys[0].transform.position.y;
        Host.Run("frames 1");
        float first = smileys[0].transform.position.y - start;
        Host.Run("frames 1");
        float second = smileys[0].transform.position.y - start - first;
        Assert.True(first > 0 && second > first);
    }

    [Fact]
    public void Menu_TerminalLogsEachCommandAndClearsTheField()
    {
        Play.Reset();
        Host.Start("menu");

        // The double space inside the first command is kept in the log, and the input field is
        // emptied afterwards.
        string output = Play.Output(() => Host.Run("terminal load  map;say hi"));

        Assert.Contains("command: load  map\n", output);
        Assert.Contains("command: say hi\n", output);
        Assert.Equal("", Engine.objects.Single(o => o.name == "terminalInputField").GetComponent<TextMeshProUGUI>().text);
    }
}
